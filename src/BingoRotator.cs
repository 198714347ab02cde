/*
 * Runs a bingo draw: a button-driven Rotate spins this object in 20-degree steps over successive
 * frames, then a number from 1 to 75 is drawn without repeats, its ball prefab is spawned, and a
 * chain of delayed Invoke calls switches scene cameras and moves the ball. Cameras and panels are
 * found by name in Start and toggled so that one view shows at a time. Separately, pressing the 1
 * key reveals a TMP text one character at a time while the Bingo view shows for five seconds. Each
 * drawn number is also passed to a ColorChanger on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BingoRotator : MonoBehaviour
{
    [SerializeField]
    private GameObject[] prefab = new GameObject[74];
    public int DrawnNumber = 76;
    /// <summary>
    /// Numbers still available; each draw removes one, so no number is drawn twice.
    /// </summary>
    List<int> numbers = new List<int>();
    int start = 1;
    int end = 75;
    int index = 76;
    /// <summary>
    /// 0 means idle; Rotate sets it to 1 and Update advances it once per frame until 72 ends the
    /// spin.
    /// </summary>
    public int RotateCounter = 0;
    /// <summary>
    /// Blocks further Rotate calls while a spin runs; cleared once the spin completes.
    /// </summary>
    public bool ButtonPushed = false;
    public int obj_n = 0;
    private int lot_count = 0;
    private GameObject mainCamera;
    private GameObject subCamera;
    private GameObject subCamera1;
    private GameObject camera2;
    private GameObject camera3;
    private Camera subcam;
    public GameObject Button;
    public GameObject LotteryPanel;
    public GameObject Bingo;
    public GameObject canvas1;
    public GameObject Canvasbingo;
    /// <summary>
    /// Every drawn number in draw order, shown joined by commas in resultText.
    /// </summary>
    List<int> lotteryResults = new List<int>();

    [SerializeField]
    private Vector3 targetPosition1 = new Vector3(0f, 1f, 2f);
    [SerializeField]
    private Vector3 targetPosition2 = new Vector3(0f, 1f, -2f);
    public TMPro.TMP_Text resultText;
    public AudioSource sound01;
    private GameObject soundManager;
    private SoundManager soundManagerScript;
    private bool ballDropped = false;
    private GameObject currentBall;

    private void Start()
    {
        // Seeds Unity's generator from the current millisecond, so the seed is one of 1000 values.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
        for (int i = start; i <= end; i++)
        {
            numbers.Add(i);
        }

        _isRunning = false;

        // GameObject.Find only returns active objects, so each named object must be active at
        // load; the results are dereferenced right away.
        mainCamera = GameObject.Find("MainCamera");
        subCamera = GameObject.Find("SubCamera");
        subCamera1 = GameObject.Find("SubCamera1");
        camera2 = GameObject.Find("Camera2");
        camera3 = GameObject.Find("Camera3");
        // canvas1 and Bingo are replaced here even if they were assigned in the Inspector.
        canvas1 = GameObject.Find("Canvas1");
        Bingo = GameObject.Find("Bingo");
        mainCamera.SetActive(true);
        subCamera.SetActive(false);
        subCamera1.SetActive(false);
        camera2.SetActive(false);
        camera3.SetActive(false);
        canvas1.SetActive(false);
        Bingo.SetActive(false);
        subcam = subCamera.GetComponent<Camera>();


        soundManager = GameObject.Find("SoundManager");
        soundManagerScript = soundManager.GetComponent<SoundManager>();

        colorChangerScript = GetComponent<ColorChanger>();
    }

    [SerializeField]
    private TMPro.TMP_Text _text;
    [SerializeField]
    private float _delayDuration = 0.1f;

    private bool _isRunning;
    private float _remainTime;
    private int _currentMaxVisibleCharacters;
    private bool _isEffectFinished = true;
    private bool _inputEnabled = true;

    /// <summary>
    /// Set by Rotate and cleared by Lottery, so each spin yields a single draw.
    /// </summary>
    private bool isLotteryAllowed = true;

    public ColorChanger colorChangerScript;


    /// <summary>
    /// Starts the reveal from zero visible characters; Update then counts up.
    /// </summary>
    public void Show()
    {
        _isRunning = true;
        _remainTime = _delayDuration;
        _currentMaxVisibleCharacters = 0;
        _text.maxVisibleCharacters = 0;
        _isEffectFinished = false;
        _inputEnabled = false;
    }

    private void Update()
    {
        // Rotate already took the first step and set the counter to 1, so frames at 1 to 71 add 71
        // more: 72 steps of 20 degrees, 1440 degrees or four full turns.
        if (0 < RotateCounter && RotateCounter < 72)
        {
            transform.Rotate(20, 0, 0);
            RotateCounter++;
        }
        // Checked in the same frame the counter reaches 72, so the draw follows the last step at
        // once.
        if (RotateCounter == 72)
        {
            Lottery();
            BallDrop();
            RotateCounter = 0;
            ButtonPushed = false;
            // Timeline from the drop: at 2 s SubCamera and the first ball move, at 4 s CameraTo2
            // and the second ball move, at 6 s CameraToMain.
            Invoke("CameraTo2", 4f);
        }

        // BallDrop, called just above, sets this flag, so these delayed calls are scheduled once
        // per drop.
        if (ballDropped)
        {
            ballDropped = false;
            Invoke("SubCamera", 2f);
            Invoke("MoveToTargetPosition1", 2f);
        }

        if (Input.GetKeyDown(KeyCode.Alpha1) && _inputEnabled && !_isRunning)
        {
            Show();
            CameraTo3();
        }

        if (!_isRunning)
        {
            return;
        }

        // Each time the delay elapses, one more character becomes visible; with 0.1 s and a
        // 5-character text the reveal ends after about half a second.
        _remainTime -= Time.deltaTime;
        if (0 < _remainTime)
        {
            return;
        }

        _text.maxVisibleCharacters = ++_currentMaxVisibleCharacters;
        _remainTime = _delayDuration;
        if (_text.text.Length <= _currentMaxVisibleCharacters)
        {
            _isRunning = false;
        }

        _isEffectFinished = true;
        _inputEnabled = true;
    }

    public void Rotate()
    {
        // Ignores presses during a spin and after all 75 numbers are drawn.
        if (ButtonPushed || numbers.Count == 0)
        {
            return;
        }
        transform.Rotate(20, 0, 0);
        ButtonPushed = true;
        RotateCounter++;
        soundManagerScript.startSoundLong(1);

        mainCamera.SetActive(false);
        subCamera.SetActive(false);

        // Rotateが呼ばれたらLotteryを許可
        isLotteryAllowed = true;
    }

    public void Lottery()
    {
        // isLotteryAllowedがfalseの場合、処理を中断
        if (!isLotteryAllowed)
        {
            return;
        }

        // 処理中のフラグを立てて、このフレームでは再び呼び出されないようにする
        isLotteryAllowed = false;

        // Integer Random.Range excludes the upper bound, so index runs from 0 to Count-1; with all
        // 75 left, index 10 draws 11.
        index = Random.Range(0, numbers.Count);
        DrawnNumber = numbers[index];
        numbers.RemoveAt(index);
        lot_count++;
        Debug.Log("HitNumber= " + DrawnNumber);
        colorChangerScript.SetLotteryResult(DrawnNumber);
        lotteryResults.Add(DrawnNumber);

        Debug.Log(lotteryResults[0]);
        resultText.text = string.Join(",", lotteryResults);
    }

    public void BallDrop()
    {
        // Drawn number 1 maps to prefab[0].
        obj_n = DrawnNumber - 1;
        currentBall = Instantiate(prefab[obj_n], new Vector3(0, 5, 2), Quaternion.identity);

        Debug.Log("drop");

        // Read by Update, which schedules the camera switch and ball moves.
        ballDropped = true;

        // Ends the long sound that Rotate started under id 1.
        soundManagerScript.stopSoundLong(1);
        soundManagerScript.startsound(2);
    }

    public void CameraTo2()
    {
        mainCamera.SetActive(false);
        subCamera.SetActive(false);
        subCamera1.SetActive(false);
        camera2.SetActive(true);
        camera3.SetActive(false);
        canvas1.SetActive(true);
        // Returns to the main view two seconds later.
        Invoke("CameraToMain", 2f);
    }

    public void SubCamera()
    {
        mainCamera.SetActive(false);
        subCamera.SetActive(true);
        subCamera1.SetActive(false);
        camera2.SetActive(false);
        camera3.SetActive(false);
        canvas1.SetActive(false);

        // Hides the button and panel objects while the ball close-up shows.
        Button.SetActive(false);
        LotteryPanel.SetActive(false);
        Bingo.SetActive(false);
    }

    public void CameraToMain()
    {
        mainCamera.SetActive(true);
        subCamera.SetActive(false);
        subCamera1.SetActive(false);
        camera2.SetActive(false);
        camera3.SetActive(false);
        canvas1.SetActive(false);

        // Restores the objects hidden by SubCamera and CameraTo3.
        Button.SetActive(true);
        LotteryPanel.SetActive(true);
        Bingo.SetActive(false);
    }

    public void CameraTo3()
    {
        mainCamera.SetActive(false);
        subCamera.SetActive(false);
        subCamera1.SetActive(false);
        camera2.SetActive(false);
        camera3.SetActive(true);
        canvas1.SetActive(false);

        Button.SetActive(false);
        LotteryPanel.SetActive(false);
        Bingo.SetActive(true);
        // Bingo stays visible for five seconds before CameraToMain hides it.
        Invoke("CameraToMain", 5f);
    }


    private void MoveToTargetPosition1()
    {
        if (currentBall != null)
        {
            // Physics is paused so the ball stays put at the first target instead of falling away.
            Rigidbody rb = currentBall.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = true; // 物理挙動を無効にする
            }

            currentBall.transform.position = targetPosition1;
            // A narrower field of view zooms the sub camera in on the ball.
            subcam.fieldOfView = 30;

            soundManagerScript.startsound(3);
            Invoke("MoveToTargetPosition2", 2f);
        }
    }

    private void MoveToTargetPosition2()
    {
        if (currentBall != null)
        {
            currentBall.transform.position = targetPosition2;

            // Physics resumes only after the move, so motion restarts from the second target while
            // the zoom returns to 60.
            Rigidbody rb = currentBall.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = false; // 物理挙動を有効にする
            }

            subcam.fieldOfView = 60;
        }
    }
}
