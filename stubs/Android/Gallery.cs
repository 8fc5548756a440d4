// Stand-in for the device's media store (Mono.Android): the images gallery keeps each inserted
// row's values and the bytes written to it, in memory; app-specific external storage is a folder
// in the device's data directory.
using Android.Content;

namespace Android.Net
{
    public class Uri(string text) : Java.Lang.Object
    {
        public override string ToString() => text;
    }
}

namespace Android.Content
{
    public class ContentValues : Java.Lang.Object
    {
        public Dictionary<string, object> Values { get; } = new();
        public void Put(string key, string? value) => Values[key] = value!;
        public void Put(string key, long value) => Values[key] = value;
    }

    /// <summary>One stored item of the gallery: its columns and its bytes.</summary>
    public class MediaItem(ContentValues values)
    {
        public IReadOnlyDictionary<string, object> Values { get; } = new Dictionary<string, object>(values.Values);
        public MemoryStream Content { get; } = new();
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Everything inserted, by its content URI.</summary>
        public static Dictionary<string, MediaItem> Items { get; } = new();

        /// <summary>
        /// Rows are kept in memory in a static map shared by every resolver, and each new row's id
        /// is the count of stored rows plus one: with two rows stored, the next row gets "…/3".
        /// </summary>
        public Android.Net.Uri? Insert(Android.Net.Uri url, ContentValues? values)
        {
            var uri = new Android.Net.Uri($"{url}/{Items.Count + 1}");
            Items[uri.ToString()] = new MediaItem(values ?? new());
            return uri;
        }

        /// <summary>
        /// An unknown URI gives null here, where Android throws FileNotFoundException.
        /// </summary>
        public Stream? OpenOutputStream(Android.Net.Uri uri) => Items.TryGetValue(uri.ToString(), out var item) ? new KeepOpen(item.Content) : null;

        /// <summary>The written bytes stay readable after the app disposes the stream.</summary>
        sealed class KeepOpen(MemoryStream inner) : Stream
        {
            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => inner.Length;
            public override long Position { get => inner.Position; set => inner.Position = value; }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
        }
    }

    public partial class Context
    {
        public ContentResolver? ContentResolver { get; } = new();

        /// <summary>
        /// Always a folder under the device's data directory, created on demand and never null,
        /// whereas Android can give null when external storage is unavailable.
        /// </summary>
        public Java.IO.File? GetExternalFilesDir(string? type)
        {
            var path = Path.Combine(Android.AndroidDevice.DataDirectory, "external", type ?? "");
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}

namespace Java.IO
{
    public class File(string path) : Java.Lang.Object
    {
        public string AbsolutePath { get; } = Path.GetFullPath(path);
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri? ExternalContentUri { get; } = new("content://media/external/images/media");
            }

            public static class ImageColumns
            {
                public const string DisplayName = "_display_name";
                public const string MimeType = "mime_type";
                public const string DateTaken = "datetaken";
                public const string DateAdded = "date_added";
                public const string DateModified = "date_modified";
            }
        }
    }
}
