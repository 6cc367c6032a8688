/*
 * Caches downloaded portrait textures in memory by id and writes each texture's bytes to a per-id
 * folder on disk. RegistPortrait stores a finished TexturDownloadHandle download. GetPortrait
 * answers lookups from the in-memory dictionary and matches the texture name against the requested
 * file name. MakePath sets the folder layout and is virtual, so subclasses can change it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LocalPortraitManager 
{
    private Dictionary<long, Texture> m_pictureDict = new Dictionary<long, Texture>();

    public LocalPortraitManager() {}

    private string CheckAndCreateDirectory( string path )
    {
		Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// Deletes every file already in the folder before writing, so each portrait id keeps only its
    /// latest file on disk.
    /// </summary>
    private bool CheckAndWriteFile( string dir, string fileName, TexturDownloadHandle handle )
    {
        // directory 내부 파일 삭제
        string[] remainFilePaths = Directory.GetFiles(dir);
        foreach (string file in remainFilePaths)
        {
            File.Delete(file);
        }

        BaseFileSystemUtil.WriteAllBytes(dir + "/" + fileName, handle.bytes);
        return true;
    }

    /// <summary>
    /// Expects a finished handle, because both handle.bytes and handle.texture are read here;
    /// registering the same id again replaces the earlier texture.
    /// </summary>
    public void RegistPortrait(long portraitID, string fileName, TexturDownloadHandle handle)
    {
        string rstDir = CheckAndCreateDirectory(MakePath(portraitID));
        CheckAndWriteFile(rstDir, fileName, handle);

        if (m_pictureDict.ContainsKey(portraitID))
        {
            m_pictureDict[portraitID] = handle.texture;
        }
        else
        {
            m_pictureDict.Add(portraitID, handle.texture);
        }
    }

    private string CheckAndLoadFile( string path, string fileName )
    {
        if(!Directory.Exists(path))
            return null;

        string filePath = path + "/" + fileName;
        string[] filePaths = Directory.GetFiles(path);
        foreach( string curfile in filePaths)
        {
            if( curfile == filePath )
                return curfile;
        }

        return null;
    }

    public string GetPortrait(ref Texture rTexture, long portraitID, string fileName)
    {
        if (m_pictureDict.ContainsKey(portraitID))
        {
            // A cached texture whose name differs from the requested file name counts as a miss
            // and yields null for both outputs.
            if (m_pictureDict[portraitID].name != fileName)
            {
                rTexture = null;
                return null;
            }

            rTexture = m_pictureDict[portraitID];
            return fileName;
        }

        string filePath = CheckAndLoadFile(MakePath(portraitID), fileName);
        if( filePath != null )
        {
            rTexture = null;
                return null;
        }

        rTexture = null;
        return null;
    }

    protected virtual string MakePath(long portraitID)
    {
        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("MakePath is not override so will be returned default Path !");
        }

        return Application.persistentDataPath + "/" + portraitID;
    }
}
