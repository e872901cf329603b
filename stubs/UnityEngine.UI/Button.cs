// Stand-in for UnityEngine.UI.Button: a Selectable the scripts name.

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
    }
}
