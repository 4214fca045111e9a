// Stand-in for TextMesh Pro's TMP_Text: a component that holds its text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}
