/*
 * Static popup shown after a bundle purchase. Set fills the bundle view, rewires the open button
 * so it hides the panel and then runs the given action, and shows the panel. Showing and hiding
 * change only its scale, never its active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundlePackBoughtPanel : MonoBehaviour
{
    static BundlePackBoughtPanel instance;

    public BundlePackContainer bundleGUI;
    public Button btnOpen;

    void Awake()
    {
        instance = this;
        Close();
    }

    public static void Set(BundlePack bundle, System.Action actionOpenBundle)
    {
        BundlePackHandler.SetBundleGUI(instance.bundleGUI, bundle);

        instance.btnOpen.onClick.RemoveAllListeners();
        instance.btnOpen.onClick.AddListener(() =>
        {
            Close();
            actionOpenBundle.Invoke();
        });

        Open();
    }

    static void Open()
    {
        instance.transform.localScale = Vector3.one;
    }

    static void Close()
    {
        instance.transform.localScale = Vector3.zero;
    }
}
