// Stand-in for UnityEngine.UI.Outline (text/image outline effect): src only toggles it on and off.
namespace UnityEngine.UI
{
    public class Outline : MonoBehaviour
    {
    }
}
