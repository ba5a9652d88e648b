/*
 * Persists the logged-in user as JSON in settings.json, inside a ZENTETOR.APP folder under
 * LocalApplicationData. Every get reads and deserializes the file again, so callers get a new
 * object each time, and null when no file exists. Setting null deletes the file.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace ZENTETOR.APP.DataService
{
    /// <summary>
    /// 应用设置: the logged-in user, kept as settings.json in the app data folder so a login
    /// survives a restart.
    /// </summary>
    public static class Settings
    {
        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZENTETOR.APP", "settings.json");

        public static LoginUser LoginUser
        {
            get
            {
                return File.Exists(FilePath) ? JsonConvert.DeserializeObject<LoginUser>(File.ReadAllText(FilePath)) : null;
            }
            set
            {
                if (value == null)
                {
                    if (File.Exists(FilePath))
                    {
                        File.Delete(FilePath);
                    }
                }
                else
                {
                    // The folder is created first because WriteAllText fails when the directory is
                    // missing; an existing file is overwritten.
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(value));
                }
            }
        }
    }
}
