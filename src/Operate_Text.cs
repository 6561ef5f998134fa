/*
 * Persists and loads local data: it keeps the saved account list as JSON, writes strings or
 * PNG-encoded textures to disk, and reads files back as text, bytes or textures. The public entry
 * points WriteFile and GetFile route to private helpers that create the target directory, replace
 * or append, and report an int result: 1 when written, 0 when failed or skipped, and -1 when an
 * append target is missing. Texture reads try the file on disk first and fall back to Resources.
 * Downloaded textures under Global_Variable.DLTexturePath are decoded and registered with
 * ResManage by name.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

//操作文本、文件

public class Operate_Text : MonoBehaviour {
    /// <summary>
    /// Saves the account list after tmp logs in, always rewriting the whole file rather than
    /// patching it. With no loaded list or no last login, the file is replaced by a new list
    /// holding only tmp and the device identifier.
    /// </summary>
    public static void Deal_LocalAccount(Account tmp) {
        if ("1".Equals(PacketInfo.isThird)) {
            return;
        }
        if (Global_Variable.account == null || Global_Variable.account.GetLastLogin() == null) {
            AccountList tmpacc = new AccountList();
            tmpacc.accountlist = new List<Account>();
            tmpacc.onlystr = SystemInfo.deviceUniqueIdentifier;
            tmpacc.accountlist.Add(tmp);

            Operate_Text.WriteFile<string>(Global_Variable.AccountPath, tmpacc.Serialized().ToString(), IO_Type.REPLACE, File_Type.JSON);
        }
        else{
            // Drops the first entry with the same uname so tmp is not stored twice; only one match
            // is removed.
            int count = Global_Variable.account.accountlist.Count;
            for (int i = 0; i < count; i++) {                
                if (tmp.uname == Global_Variable.account.accountlist[i].uname ) {
                    Global_Variable.account.accountlist.RemoveAt(i);
                    break;
                }
            }
            count = Global_Variable.account.accountlist.Count;
            // Entries with lqd 1 go to the end and all others to the front. Example: list [a, b,
            // c] and a tmp named b with lqd 0 becomes [b, a, c]; with lqd 1 it becomes [a, c, b].
            if (tmp.lqd == 1) {
                Global_Variable.account.accountlist.Add(tmp);
            }
            else {
                Global_Variable.account.accountlist.Insert(0, tmp);
            }

            Operate_Text.WriteFile<string>(Global_Variable.AccountPath, Global_Variable.account.Serialized().ToString(), IO_Type.REPLACE, File_Type.JSON);
        }
    }

    //返回UTF8字符串
    public static string BytesToUtf8String(byte[] tmp)
    {
        string getstr = string.Empty;
        
        try
        {
            // A decoding failure, such as a null array, gives an empty string instead of an
            // exception.
            getstr = System.Text.Encoding.UTF8.GetString(tmp);
        }
        catch (Exception)
        {
            getstr = string.Empty;
        }
        return getstr;
    }



    //根据filepath读取返回字符。
    public static string GetFile(string filepath)
    {
        return GetFileStr(filepath);
    }



    //对数据文件进行操作，输入文件名、操作数据、操作文件模式，操作类型。
    public static int WriteFile<T>(string filepath, T obj, IO_Type type,File_Type ftype)
    {        
        string str = string.Empty;       

        // JSON, XML and STRING all write obj as UTF-8 text through WriteFilestr and honour type;
        // PNG ignores type and always replaces the file.
        if ((ftype == File_Type.JSON)||(ftype==File_Type.XML)) {
            str = obj as string;
            return WriteFilestr(filepath,str, type);
        }
        else if (ftype == File_Type.PNG) {
            Texture2D locTexture = obj as Texture2D;
            byte[] data = locTexture.EncodeToPNG();
            return SaveSomething(filepath, data);
        }
        else if (ftype == File_Type.STRING) {
            str = obj as string;
            return WriteFilestr(filepath, str, type);
        }
        // Reached only when ftype matches none of the branches above, so nothing is written and 0
        // is returned.
        GC.Collect();
        return 0; 
    }




    public static string GetFileStr()
    {
        return string.Empty;
    }

    //根据filepath读取返回字符。
    private static string GetFileStr(string filepath)
    {
        string str = string.Empty;
        // A missing file and a read error both give an empty string, so callers cannot tell an
        // empty file from an absent one.
        try
        {
            if (File.Exists(filepath))
            {
                FileStream fsread = File.OpenRead(filepath);
                byte[] by = new byte[fsread.Length];
                fsread.Read(by, 0, (int)fsread.Length);
                str = Encoding.UTF8.GetString(by);
                fsread.Close();
            }
        }
        catch (Exception)
        {
            str = string.Empty;
        }
        return str;
    }


    //字符串写入文件
    private static int WriteFilestr(string filepath, string con,IO_Type type)
    {
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(con);
            // REPLACE creates the directory, deletes any existing file and writes the bytes anew.
            // Any other type appends, but only to an existing file, and returns -1 otherwise.
            if (type == IO_Type.REPLACE)
            {
                MakeFileDir(filepath);
                if (File.Exists(filepath)) {//删除文件
                    File.Delete(filepath);
                }
                
                FileStream fs = File.Create(filepath);
                fs.Write(bytes, 0, bytes.Length);
                fs.Close();
            }
            else if (File.Exists(filepath))
            {
                //直接追加文件   
                FileStream _writeFile = new FileStream(filepath, FileMode.Append);
                StreamWriter write = new StreamWriter(_writeFile);
                _writeFile.Write(bytes, 0, bytes.Length);               
                write.Close();
                _writeFile.Close();
            }
            else
            {
                return -1;
            }

            return 1;
        }
        catch (Exception) {
            // Any exception, including a null con or a bad path, yields 0.
            return 0; 
        }
    }

    //[将二进制写入文件]
    private static int SaveSomething(string filepath, byte[] data)
    {
        try
        {
            //创建文件夹

            MakeFileDir(filepath);
            if (File.Exists(filepath))//删除文件
            {
                File.Delete(filepath);
            }
            // The existing file is deleted before this check, so data under 1000 bytes leaves no
            // file at all and returns 0.
            if (data.Length < 1000) {
                return 0;
            }
            File.WriteAllBytes(filepath, data);
            return 1;
        }
        catch (Exception)
        {
            return 0; 
        }
    }

    //文件夹操作函数块
    //给文件路径创建目录
    private static void MakeFileDir(string filepath)
    {
        string fileDir = GetFileDir(filepath);
        MakeDir(fileDir);
    }

    //创建文件夹
    private static void MakeDir(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    //返回文件的文件夹路径
    private static string GetFileDir(string filepath)
    {
        // Keeps everything before the last '/'; for example, "a/b/c.png" gives "a/b". A path
        // without '/' makes Substring throw, and the callers' try blocks turn that into a 0
        // result.
        return filepath.Substring(0, filepath.LastIndexOf('/'));
    }
    //文件夹函数操作末尾

    //[硬盘图片本地加载专用1]得到字节
    public static byte[] GetFileData(string filepath)
    {
        // Stays null when the file is missing or reading fails; callers pass the result straight
        // to LoadImage.
        byte[] bytes = null;
        try
        {
            if (File.Exists(filepath))
            {
                FileStream fsread = File.OpenRead(filepath);
                bytes = new byte[fsread.Length];
                fsread.Read(bytes, 0, (int)fsread.Length);
                fsread.Close();
            }

        }
        catch (Exception)
        {

        }

        return bytes;
    }

    #region 硬盘图片处理


    //[硬盘图片本地加载专用2]根据路径获得本地图片小时加载
    public static Texture2D GetTextureFromLocal(string path)
    {
        string locPath = path;
        // The file on disk wins. When it is missing or LoadImage rejects its bytes, the path is
        // retried as a Resources path.
        if (File.Exists(locPath))
        {
            // creates texture and loads JPG/PNG
            Texture2D tex = new Texture2D(1, 1);
            if (tex.LoadImage(GetFileData(locPath)))
            {
                return tex;
            }
        }
        int len = path.Length;
        string endPath = path;
        if (len > 4) {
            endPath = path.Substring(len - 4, 4);
        }
        // Resources paths carry no extension, so a lowercase .png or .jpg suffix is cut:
        // "Icons/a.png" becomes "Icons/a". Any other suffix, including an upper-case one, stays.
        if (endPath.Equals(".png") || endPath.Equals(".jpg")) {
            path = path.Substring(0, len - 4);
        }
        try
        {
              return Resources.Load<Texture2D>(path);
        }
        catch(Exception ){
        }
        return null;
    }

    /// <summary>
    /// 判断文件是否存在
    /// </summary>
    /// <param name="path"> path</param>
    public static bool isFileExist(string path)
    {
        if (File.Exists(path))
        {
            return true;
        }
        return false;
    }

    public static void GetTexture(string picName)
    {
        try
        {
            // A missing file, or an image LoadImage cannot decode, registers nothing; any
            // exception is logged with the name.
            if (isFileExist(Global_Variable.DLTexturePath + picName))
            {
                //形成纹理
                Texture2D tex = new Texture2D(1, 1);
                if (tex.LoadImage(Operate_Text.GetFileData(Global_Variable.DLTexturePath + picName)))
                {
                    ResManage.Self.AddTexture(picName, tex);
                }
            }
        }
        catch (Exception)
        {
            Debug.LogError("GetTexture error:" + picName);
        }
    }

    public static void SaveTexture(string picName, Texture2D texture)
    {
        try
        {
            // Encodes the texture as PNG and replaces the file under DLTexturePath; GetTexture
            // reads the same path back by picName.
            WriteFile<Texture2D>(Global_Variable.DLTexturePath + picName, texture, IO_Type.REPLACE, File_Type.PNG);
        }
        catch (Exception)
        {
            Debug.LogError("SaveTexture error:" + picName);
        }
    }
    #endregion
}
