// Stand-in for Xamarin.Essentials' MediaPicker and FilePicker with the types they take and return (the
// package's portable build throws off a device). The phone stand-in has no camera or file browser: the
// picker prints its title and reads the path of the chosen file as one line from the console's input
// (read at each call); an empty line or the end of the input cancels, which returns null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        readonly string devicePlatform;

        DevicePlatform(string devicePlatform) => this.devicePlatform = devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public override string ToString() => devicePlatform ?? "";
    }

    public class FilePickerFileType
    {
        readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes;

        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) => this.fileTypes = fileTypes;

        // The types for this device: the phone stand-in is an Android phone.
        public IEnumerable<string> Value =>
            fileTypes.TryGetValue(DevicePlatform.Android, out var types) ? types : new string[0];
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }
        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) =>
            Task.FromResult(PickerInput.ReadPath("[Camera] " + (options?.Title ?? "Take a photo") + ": path of the photo"));
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var types = options?.FileTypes == null ? "" : " (" + string.Join(", ", options.FileTypes.Value) + ")";
            return Task.FromResult(PickerInput.ReadPath("[FilePicker] " + (options?.PickerTitle ?? "Pick a file") + types + ": path of the file"));
        }
    }

    static class PickerInput
    {
        public static FileResult ReadPath(string question)
        {
            Console.WriteLine(question);
            var path = Console.In.ReadLine()?.Trim();
            return string.IsNullOrEmpty(path) ? null : new FileResult(Path.GetFullPath(path));
        }
    }
}
