// Stand-in for Xam.Plugin.Media (Plugin.Media.CrossMedia, Plugin.Media.Abstractions): the camera writes a small
// blank JPEG at <app data folder>/<Directory>/<Name> and returns it; picking reads one line from Console.In with
// file paths separated by ';' (an empty line or end of input = cancelled, null). Disposing a MediaFile keeps the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class PickMediaOptions
    {
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new ConsoleMedia();
    }

    public class ConsoleMedia : IMedia
    {
        // An 8x8 white baseline JPEG.
        static readonly byte[] BlankJpeg = Convert.FromBase64String(
            "/9j/2wBDAAgBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQH/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAB//EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8Af3//2Q==");

        /// <summary>
        /// This is always true here, whatever the machine has, where the plugin reports whether the
        /// device really has a camera.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>
        /// SaveToAlbum and PhotoSize are ignored here: nothing goes to an album and the image is
        /// never resized, unlike the plugin.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZENTETOR.APP", options.Directory);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, options.Name);
            File.WriteAllBytes(path, BlankJpeg);
            Console.Out.WriteLine("[拍照] " + path);
            return Task.FromResult(new MediaFile(path));
        }

        public Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null)
        {
            Console.Out.WriteLine("[选择照片] (paths separated by ';')");
            var paths = (Console.In.ReadLine() ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            return Task.FromResult(paths.Count == 0 ? null : paths.Select(p => new MediaFile(p)).ToList());
        }
    }
}
