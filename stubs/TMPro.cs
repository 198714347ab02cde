// A plain stand-in of TextMeshPro, not the package: only the members that src/ calls.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
        public int maxVisibleCharacters = 99999;
    }
}
