/*
 * Exposes the generated Android resource designer class under this library's namespace by
 * inheriting it and adding nothing.
 */
using _Microsoft.Android.Resource.Designer;


namespace DalneRio.SDK.Maui;

public class Resource : _Microsoft.Android.Resource.Designer.Resource
{
}
