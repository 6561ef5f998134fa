/*
 * Enums for file kinds, write modes and version-check outcomes, plus callback signatures for
 * downloads and update progress.
 */
using UnityEngine;

/// <summary>
/// Ordinals follow declaration order, so PNG is 0 and STRING is 3.
/// </summary>
public enum File_Type :int
{
    PNG,
    XML,
    JSON,
    STRING,
}

public enum IO_Type
{
    APPEND, REPLACE
}

public enum loadoverType
{
	verNone,
	verHotErr,
	verErr,
	verSame,
	verZero,
	verUpdate,
	verHaveUpdate,
	verDel
}

public delegate void eLoadJsonOver(string gname, string val);

public delegate void onHttpDownload(WWW www,string tag);
public delegate void onTextureDownload(Texture2D tex,string tag);
public delegate void onUpdateProgress(string gname, int curr, int count);
public delegate void onUpdateOver(string gname, loadoverType type);

public delegate void onUpdateCheck(string gname, int step);
