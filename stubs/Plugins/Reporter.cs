// Stand-in for the Unity Logs Viewer asset's Reporter component (global namespace): only its show state;
// the log window itself is not drawn here.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public static Reporter Self;

    public bool show;

    private void Awake()
    {
        if (Self == null)
        {
            Self = this;
        }
    }

    public void doShow()
    {
        show = true;
    }
}
