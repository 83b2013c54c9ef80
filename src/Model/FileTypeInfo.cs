/*
 * Data record for a file type: id, name, image and file suffix.
 */
namespace Office.Model
{
    public class FileTypeInfo
    {
        public int FileTypeId { get; set; }
        public string FileTypeName { get; set; }
        public string FileTypeImage { get; set; }
        public string FileTypeSuffix { get; set; }
    }
}
