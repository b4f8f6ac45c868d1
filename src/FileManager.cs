/*
 * Static file helpers working in project-relative "Assets/..." paths. GetBottomLayerFolder walks a
 * directory tree recursively and collects every leaf folder, keyed by its bare name, into a
 * dictionary of FolderInformation. Each entry carries the name, the project path built by
 * GetAssetsPath and the absolute path. FindAllFileAssetsPath lists a folder's non-meta files the
 * same way. The remaining methods delete files or check that a file exists, and every one of them
 * acts only on the top level of the folder given.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// 文件夹信息
/// </summary>
public class FolderInformation
{
    public string folderName;
    public string folderAssetsPath;
    public string folderFullPath;

    public FolderInformation(string folderName, string folderAssetsPath, string folderFullPath)
    {
        this.folderName = folderName;
        this.folderAssetsPath = folderAssetsPath;
        this.folderFullPath = folderFullPath;
    }
}

/// <summary>
/// 文件管理
/// </summary>
public class FileManager
{
    /// <summary>
    /// 查询父目录下最底层文件夹
    /// </summary>
    public static Dictionary<string, FolderInformation> GetBottomLayerFolder(string parentFolderPath)
    {
        Dictionary<string, FolderInformation> folderList = new Dictionary<string, FolderInformation>();
        // A missing root yields an empty dictionary instead of an exception.
        if (!Directory.Exists(parentFolderPath))
        {
            Debug.Log("不存在文件夹路径" + parentFolderPath);
            return folderList;
        }
        FindBottomDirectory(parentFolderPath, folderList);
        return folderList;
    }

    /// <summary>
    /// A folder counts as a leaf when it has no subfolders, whether or not it holds files, so an
    /// empty folder is collected too.
    /// </summary>
    private static void FindBottomDirectory(string folderPath, Dictionary<string, FolderInformation> folderDic)
    {
        DirectoryInfo directory = new DirectoryInfo(folderPath);
        DirectoryInfo[] folders = directory.GetDirectories("*", SearchOption.TopDirectoryOnly);
        FileInfo[] files = directory.GetFiles("*", SearchOption.TopDirectoryOnly);
        if (folders.Length == 0)
        {
            // Keys are bare folder names, so for Assets/A/t and Assets/B/t only the one visited
            // first is kept and the other is logged and skipped.
            if(folderDic.ContainsKey(directory.Name))
            {
                Debug.LogError("重复的文件夹命名：" + directory.Name + " 该文件夹不被添加");
                return;
            }
            folderDic.Add(directory.Name, new FolderInformation(directory.Name, GetAssetsPath(directory.FullName), directory.FullName));
        }
        else
        {
            for (int i = 0; i < folders.Length; i++)
            {
                // Recursion descends into every subfolder, and only leaves are added, so
                // intermediate folders never appear in the result.
                FindBottomDirectory(folders[i].FullName, folderDic);
            }
        }
        
    }

    /// <summary>
    /// 获取Assets相对路径
    /// </summary>
    /// <param name="fullPath">全路径</param>
    /// <returns></returns>
    private static string GetAssetsPath(string fullPath)
    {
        // Both paths are turned to backslashes so the dataPath prefix matches whatever separators
        // the OS returned. For example, dataPath C:/Proj/Assets and full path C:\Proj\Assets\Art\t
        // become Assets\Art\t, then Assets/Art/t.
        string dataPath = Application.dataPath.Replace('/', '\\');
        return fullPath.Replace('/', '\\').Replace(dataPath, "Assets").Replace('\\', '/');
    }

    /// <summary>
    /// 删除指定文件夹内所有文件
    /// </summary>
    /// <param name="folderPath"></param>
    public static void DeleteAllFolder(string folderPath)
    {
        // Only files directly in the folder are deleted; subfolders and their contents stay.
        DirectoryInfo directory = new DirectoryInfo(folderPath);
        FileInfo[] files = directory.GetFiles("*", SearchOption.TopDirectoryOnly);
        for (int i = files.Length - 1; i >= 0; i--)
        {
            File.Delete(files[i].FullName);
        }
    }

    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="filePath"></param>
    public static void DeleteFile(string filePath)
    {
        // A missing file is skipped silently, so callers can use this to clear a path before
        // rewriting it.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// 查找文件夹下所有文件在工程中的路径  Assets/...
    /// </summary>
    /// <param name="folderPath"></param>
    /// <returns></returns>
    public static List<string> FindAllFileAssetsPath(string folderPath)
    {
        DirectoryInfo directory = new DirectoryInfo(folderPath);
        // GetFiles without arguments lists only the top level, so files in subfolders are not
        // returned.
        FileInfo[] files = directory.GetFiles();
        List<string> pathList = new List<string>();
        for (int i = 0; i < files.Length; i++)
        {
            // Unity's .meta companion files are left out, so only real assets are listed.
            if(!files[i].FullName.EndsWith(".meta"))
            {
                pathList.Add(GetAssetsPath(files[i].FullName));
            }
        }
        return pathList;
    }

    /// <summary>
    /// 判断是否存在该文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool IsExitFile(string path)
    {
        return File.Exists(path);
    }
}
