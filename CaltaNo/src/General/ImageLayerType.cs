/*
 * Describes one kind of image layer: a display name, the image file extension and the extension of
 * its world file, all set once in the constructor and read-only afterwards.
 */
using CalmeRo;

namespace CaltaNo.General
{
    public class ImageLayerType
    {
        public string Name { get; private set; }
        public string FileExtension { get; private set; }
        public string WorldFileExtension { get; private set; }

        public ImageLayerType(string name, string extension, string worldExtension)
        {
            Name = name;
            WorldFileExtension = worldExtension;
            FileExtension = extension;
        }
    }
}
