// Stand-in for the native save-to-gallery and share plug-in: a saved image is written to a file
// under the persistent data folder (its byte count printed); a share prints a line and succeeds
// when its image file exists.
using System;
using System.IO;
using UnityEngine;

public class SharePlugin
{
    private PluginManager m_manager;

    internal SharePlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    public void SaveImage(string title, byte[] data, int length)
    {
        bool success;
        try
        {
            string folder = Path.Combine(Application.persistentDataPath, "Pictures");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, title + ".jpg");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                stream.Write(data, 0, length);
            }
            PluginManager.Print("[share] image saved " + length + " bytes " + path);
            success = true;
        }
        catch (Exception e)
        {
            PluginManager.Print("[share] image not saved: " + e.Message);
            success = false;
        }
        m_manager.ImageSaved(success);
    }

    public void ShareToFacebook(string text, string imagePath)
    {
        Share("facebook", text, imagePath);
    }

    public void ShareToTwitter(string text, string imagePath)
    {
        Share("twitter", text, imagePath);
    }

    public void ShareToEmail(string subject, string body, string imagePath)
    {
        Share("email", subject + " / " + body, imagePath);
    }

    private void Share(string target, string text, string imagePath)
    {
        bool success = File.Exists(imagePath);
        PluginManager.Print("[share] " + target + ": \"" + text + "\" " + imagePath + (success ? "" : " (no image)"));
        m_manager.Shared(success);
    }
}
