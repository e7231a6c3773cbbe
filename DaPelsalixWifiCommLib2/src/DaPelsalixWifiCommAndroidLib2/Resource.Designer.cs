#pragma warning disable 1591

namespace DaPelsalixWifiCommAndroidLib2 {
	
	
	/// <summary>
	/// Fake Resource class which inherits from original designer Resource
	/// </summary>
    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource{
		
		public Resource() {
		}
	}
}
#pragma warning restore 1591
