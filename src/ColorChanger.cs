using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks the drawn numbers on the board: cells[i] is number i + 1's cell, as the rotator's prefab
/// array holds the balls. It sits on the machine object beside BingoRotator.
/// </summary>
public class ColorChanger : MonoBehaviour
{
    [SerializeField]
    private Image[] cells = new Image[75];
    [SerializeField]
    private Color drawnColor;

    public void SetLotteryResult(int number)
    {
        cells[number - 1].color = drawnColor;
    }
}
