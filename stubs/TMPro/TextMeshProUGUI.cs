// Stand-in for TMPro.TextMeshProUGUI (canvas TextMesh Pro text).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
