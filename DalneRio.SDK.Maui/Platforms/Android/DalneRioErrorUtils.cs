namespace Platforms.Android
{
    /// <summary>
    /// This type is separate from the internal DalneRioErrorUtils in DalneRio.Rumtime.Internal,
    /// which builds the banner already-loaded error.
    /// </summary>
    public class DalneRioErrorUtils
    {
        public static DalneRioErrorUtils Instance { get; } = new();
        public virtual DalneRio.API.DalneRioError CreateDalneRioErrorFromJavaObject()
        {
            return null;
        }
    }
}
