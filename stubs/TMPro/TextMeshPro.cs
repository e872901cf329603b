// Stand-in for TMPro.TextMeshPro (world-space TextMesh Pro text).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
