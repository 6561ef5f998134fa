/*
 * Gives a MonoBehaviour a static Self handle, set by the first instance to Awake and kept after
 * that, so non-behaviour code can reach a coroutine host.
 */
using UnityEngine;

/// <summary>
/// 全局IEnumerator控制器
/// </summary>
public class GameIEn : MonoBehaviour
{
    public GameIEn() { }

    #region self
    private static GameIEn self = null;

    public static GameIEn Self
    {
        get
        {
            // Null until some instance has run Awake.
            return self;
        }
    }

    void Awake()
    {
        if (self == null) { self = this; }
    }
    #endregion
}
