/*
 * Enumerates the file kinds the explorer distinguishes, from KML and XYZ data to images.
 */
namespace CaltaNo
{
    /// <summary>
    /// file formats
    /// </summary>
    public enum FileExplorerType
    {
        KML,
        Design_XYZ,
        Raw_XYZ,
        Image,
        Design_XYZC,
        WMS
    }  
}
