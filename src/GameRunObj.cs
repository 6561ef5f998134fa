/*
 * Gives a static handle to the latest instance and its transform, then hides the object in Awake;
 * Show and Hide toggle it afterwards.
 */
using UnityEngine;

/// <summary>
/// 脚本持有节点
/// </summary>
public class GameRunObj : MonoBehaviour
{

    #region self
    private static GameRunObj self = null;

    public static GameRunObj Self
    {
        get { return self; }
    }
    #endregion
    private GameObject objSelf;
    //transform
    [HideInInspector]
    public Transform Tranself;

    /// <summary>
    /// Each Awake overwrites Self, so the last instance to wake wins; the object starts inactive
    /// until Show is called.
    /// </summary>
    void Awake() { self = this; Tranself = this.transform; objSelf = this.gameObject; Hide(); }

    public void Hide() { objSelf.SetActive(false); }

    public void Show() { objSelf.SetActive(true); }
}
