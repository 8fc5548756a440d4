/*
 * Saves image bytes into Android's shared image collection through MediaStore and reports the
 * outcome in a SaveImageToDeviceResult. The MIME type is taken from the file extension, and
 * unsupported types stop the save at once. Below Android 10 the storage write permission is
 * checked or requested, and its outcome flags are written onto the shared result object. The name
 * then gets a timestamp, a MediaStore row is inserted, and the bytes go to that row's output
 * stream.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using HomeOfFootball.Platforms.Android.Activities;
using System.IO;
using System;
using brirera.UI.Models;
using brirera.UI.Services;
using Microsoft.Maui.ApplicationModel;

namespace HomeOfFootball.Platforms.Android.Services;

public class SaveImageToDevice :  ISaveImageToDevice 
{
    public async Task<SaveImageToDeviceResult> SaveImageFromByte(byte[] imageByte, string fileName)
    {
        var result = new SaveImageToDeviceResult();

        string mimeType = GetMimeType(fileName);
        
        if (string.IsNullOrEmpty(mimeType))
        {
            return new SaveImageToDeviceResult { Result = false };
        }
       
        // The permission helper fills in this same result, so returning it keeps the permission
        // flags and notification text. The other failure paths return a new result that has only
        // Result false.
        if (!await CheckAndSetWritePermission(result)) return result;
        if (Platform.AppContext.GetExternalFilesDir(null)?.AbsolutePath == null)
        {
            return new SaveImageToDeviceResult { Result = false };
        }
        if (MediaStore.Images.Media.ExternalContentUri == null)
        {
            return new SaveImageToDeviceResult { Result = false };
        }
        // The timestamp is added before the extension. For example, "goal.png" at 1700000000
        // seconds becomes "goal1700000000.png".
        fileName = SetUniqueFileName(fileName);
        var values = SetContentValues(fileName, mimeType);
        var uri = Platform.CurrentActivity?.ContentResolver?.Insert(MediaStore.Images.Media.ExternalContentUri, values);

        if (uri == null)
        {
            return new SaveImageToDeviceResult { Result = false };
        }
        Stream? stream =  Platform.CurrentActivity?.ContentResolver?.OpenOutputStream(uri);

        try
        {
            if (stream is null)
            {
                return new SaveImageToDeviceResult { Result = false };
            }
            // The finally block disposes the stream whether the write succeeds or throws.
            await stream.WriteAsync(imageByte);
            result.Result = true;
            return result;
        }
        finally
        {
            if (stream != null)
            {
                await stream.DisposeAsync();
            }
        }
    }

    private static ContentValues? SetContentValues(string fileName, string mimeType)
    {
        var values = new ContentValues();
        var timeStamp = DateTimeOffset.Now.ToUnixTimeSeconds();
        
        values.Put(MediaStore.Images.ImageColumns.DisplayName, fileName);
        values.Put(MediaStore.Images.ImageColumns.MimeType, mimeType);
        // DateTaken is stored in milliseconds, but DateAdded and DateModified are stored in
        // seconds. For example, 1700000000 becomes 1700000000000 for DateTaken.
        values.Put(MediaStore.Images.ImageColumns.DateTaken, timeStamp * 1000);
        values.Put(MediaStore.Images.ImageColumns.DateAdded, timeStamp);
        values.Put(MediaStore.Images.ImageColumns.DateModified, timeStamp);
        
        return values;
    }

    private static string SetUniqueFileName(string fileName)
    {
        var nameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
        var ext = Path.GetExtension(fileName);
        var timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
        return $"{nameWithoutExtension}{timestamp}{ext}";
    }

    private static async Task<bool> CheckAndSetWritePermission(SaveImageToDeviceResult result)
    {
        // From Android 10 (Q) onward no permission is requested here, and the method returns true
        // without setting any flag.
        if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Q)
        {
            return true;
        }
        var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
        if (status == PermissionStatus.Granted)
        {
            return true;
        }

        status = await Permissions.RequestAsync<Permissions.StorageWrite>();

        // A denial with no rationale to show usually means the user chose not to be asked again.
        // Only the permission settings can grant it then, so OpenPermissionDrawer is set.
        if (status != PermissionStatus.Granted && !Permissions.ShouldShowRationale<Permissions.StorageWrite>())
        {
            result.OpenPermissionDrawer = true;
            result.Result = false;
            result.NotificationText = "Access required to save wallpaper";
            return false;
        }

        if (status != PermissionStatus.Granted)
        {
            result.Result = false;
            result.SendGalleryNotAllowedEvent = true;
            result.NotificationText = "Access required to save wallpaper";
            return false;
        }
        result.SendGalleryAllowedEvent = true;
        return true;
    }
    
    public static string? GetMimeType(string fileName)
    {
        // The match ignores case, so ".JPG" gives "image/jpeg". A missing or other extension gives
        // null, which makes the save fail.
        var extension = Path.GetExtension(fileName).ToLowerInvariant();
        return extension switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            _ => null
        };
    }
}
