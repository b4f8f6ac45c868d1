/*
 * Builds Android asset bundles: each bottom-level folder under Assets/MyController/AssetBundle
 * becomes one bundle named after the folder in lower case. Each file in it gets an ABBase record
 * with its path, CRC, bundle name and file name. The records are written as XML and as binary
 * under Assets/ABData, and the binary file is packed as an extra bundle named abconfig.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

/// <summary>
/// 打包：AssetBundle下每个最底层文件夹一个包，配置表单独打成abconfig包
/// </summary>
public class BundleEditor
{
    public static void Build()
    {
        string abDataPath = Application.dataPath + "/ABData/";
        AssetBundleConfig config = new AssetBundleConfig();
        config.ABList = new List<ABBase>();
        List<AssetBundleBuild> builds = new List<AssetBundleBuild>();
        foreach (FolderInformation folder in FileManager.GetBottomLayerFolder(Application.dataPath + "/MyController/AssetBundle").Values)
        {
            string abName = folder.folderName.ToLower();
            List<string> paths = FileManager.FindAllFileAssetsPath(folder.folderFullPath);
            for (int i = 0; i < paths.Count; i++)
            {
                ABBase abBase = new ABBase();
                abBase.Path = paths[i];
                // The CRC is computed from the asset path string, not from the file's contents.
                abBase.Crc = Crc32Cls.GetCRC32Str(paths[i]);
                abBase.ABName = abName;
                abBase.AssetName = Path.GetFileName(paths[i]);
                abBase.ABDependce = new List<string>();
                config.ABList.Add(abBase);
            }
            AssetBundleBuild build = new AssetBundleBuild();
            build.assetBundleName = abName;
            build.assetNames = paths.ToArray();
            builds.Add(build);
        }
        // 写入配置表
        Directory.CreateDirectory(abDataPath);
        StreamManager.WriteXml(abDataPath + "AssetbundleConfig.xml", config);
        StreamManager.WriteBinary(abDataPath + "AssetbundleConfig.bytes", config);
        AssetBundleBuild configBuild = new AssetBundleBuild();
        configBuild.assetBundleName = "abconfig";
        // Bundles list assets by project path, so this must name the same file that abDataPath
        // plus AssetbundleConfig.bytes wrote above.
        configBuild.assetNames = new string[] { "Assets/ABData/AssetbundleConfig.bytes" };
        builds.Add(configBuild);
        // 打包
        BuildPipeline.BuildAssetBundles(Constr.outPutPath, builds.ToArray(), BuildAssetBundleOptions.None, BuildTarget.Android);
    }
}
