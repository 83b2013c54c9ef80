/*
 * Checks the file, file-type and attachment services end to end against one shared database. Each
 * test makes its own owner with TestData.AddUser and unique names or paths with TestData.Unique,
 * then filters by them, so rows left by other tests cannot change a result. AddFile and
 * AddAttachment fill every column with fixed values, so a test sets only what it checks.
 * Assertions comparing whole id arrays also fix the result order to the order the rows were added.
 */
using System;
using System.Linq;
using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so no other test in the database
    /// collection uses the database meanwhile.
    /// </summary>
    [Collection("database")]
    public class FileTests
    {
        /// <summary>
        /// Only the ids are set. The folder test shows the folder query returning files of type id
        /// 1 but not of type id 2.
        /// </summary>
        static readonly FileTypeInfo Folder = new FileTypeInfo { FileTypeId = 1 };
        static readonly FileTypeInfo Document = new FileTypeInfo { FileTypeId = 2 };

        /// <summary>
        /// Unset arguments give ParentId 0, an empty path, IfDelete 0 and a fixed creation time.
        /// Tests use the FileId of the returned object.
        /// </summary>
        static FileInfo AddFile(string name, FileTypeInfo type, UserInfo owner, int parentId = 0, string path = "", int ifDelete = 0, DateTime? created = null)
        {
            return FileInfoService.AddFileInfo(new FileInfo { FileName = name, FileType = type, Remark = "", FileOwner = owner, CreateDate = created ?? new DateTime(2026, 2, 10, 8, 30, 0), ParentId = parentId, FilePath = path, IfDelete = ifDelete });
        }

        static AccessoryFile AddAttachment(FileInfo file, string name)
        {
            return AccessoryFileService.AddAccessoryFile(new AccessoryFile { File = file, AccessoryName = name, AccessorySize = 2048, AccessoryType = 1, CreateDate = new DateTime(2026, 2, 11), AccessoryPath = "/att/" + name });
        }

        [Fact]
        public void FileTypesAreAddedModifiedListedAndDeleted()
        {
            FileTypeInfo word = FileTypeInfoService.AddFileTypeInfo(new FileTypeInfo { FileTypeName = "Word", FileTypeImage = "word.png", FileTypeSuffix = ".doc" });
            FileTypeInfo excel = FileTypeInfoService.AddFileTypeInfo(new FileTypeInfo { FileTypeName = "Excel", FileTypeImage = "excel.png", FileTypeSuffix = ".xls" });
            word.FileTypeSuffix = ".docx";
            FileTypeInfoService.ModifyFileTypeInfo(word);
            Assert.Equal(".docx", FileTypeInfoService.GetFileTypeInfoByFileTypeId(word.FileTypeId).FileTypeSuffix);
            // Filtering to the two new ids keeps types added by other tests out of the count.
            Assert.Equal(2, FileTypeInfoService.GetAllFileTypeInfos().Count(t => t.FileTypeId == word.FileTypeId || t.FileTypeId == excel.FileTypeId));
            FileTypeInfoService.DeleteFileTypeInfo(word);
            Assert.Null(FileTypeInfoService.GetFileTypeInfoByFileTypeId(word.FileTypeId));
        }

        [Fact]
        public void FilesAreAddedWithTypeAndOwnerModifiedListedAndDeleted()
        {
            FileTypeInfo type = FileTypeInfoService.AddFileTypeInfo(new FileTypeInfo { FileTypeName = "Text", FileTypeImage = "text.png", FileTypeSuffix = ".txt" });
            UserInfo owner = TestData.AddUser();
            FileInfo report = AddFile("report.txt", type, owner);
            FileInfo letter = AddFile("letter.txt", type, owner);
            Assert.Equal("Text", report.FileType.FileTypeName);
            Assert.Equal(owner.UserName, report.FileOwner.UserName);

            report.IfDelete = 1;
            FileInfoService.ModifyFileInfo(report);
            Assert.Equal(1, FileInfoService.GetFileInfoByFileId(report.FileId).IfDelete);
            // The count is 2 even though report now has IfDelete 1, so the full listing keeps
            // files marked deleted.
            Assert.Equal(2, FileInfoService.GetAllFileInfos().Count(f => f.FileOwner.UserId == owner.UserId));

            FileInfoService.DeleteFileInfo(letter);
            Assert.Null(FileInfoService.GetFileInfoByFileId(letter.FileId));
            FileInfo other = AddFile("other.txt", type, owner);
            // The batch delete takes ids joined by commas in one string.
            FileInfoService.DeleteFileInfoByFileIds(report.FileId + "," + other.FileId);
            Assert.DoesNotContain(FileInfoService.GetAllFileInfos(), f => f.FileOwner.UserId == owner.UserId);
        }

        [Fact]
        public void BatchDeleteOfFilesThrowsOnABadPieceAndDeletesNothing()
        {
            FileInfo file = AddFile("kept.txt", Document, TestData.AddUser());
            // A trailing comma leaves an empty piece that raises FormatException. The next assert
            // shows that the valid id before it was not deleted either.
            Assert.Throws<FormatException>(() => FileInfoService.DeleteFileInfoByFileIds(file.FileId + ","));
            Assert.NotNull(FileInfoService.GetFileInfoByFileId(file.FileId));
        }

        [Fact]
        public void FileTreeIsBrowsedWithDeletedFilesLeftOutOrKeptAsEachQuerySays()
        {
            UserInfo owner = TestData.AddUser();
            // A unique path keeps the path query from matching folders of other tests.
            string path = "/" + TestData.Unique("projects");
            FileInfo folder = AddFile("Projects", Folder, owner, path: path);
            FileInfo oldFolder = AddFile("Old", Folder, owner, parentId: folder.FileId, path: path + "/Old", ifDelete: 1);
            FileInfo plan = AddFile("plan.doc", Document, owner, parentId: folder.FileId, path: path + "/plan.doc");

            // The folder query lists the folder marked deleted too, and no Document file.
            var folders = FileInfoService.GetAllFileInfoFolder().Select(f => f.FileId).ToList();
            Assert.Contains(folder.FileId, folders);
            Assert.Contains(oldFolder.FileId, folders);
            Assert.DoesNotContain(plan.FileId, folders);
            // GetFileInfoByParentId drops the deleted child, while GetFileInfosByParentId below
            // keeps it, listed in the order added.
            Assert.Equal(new[] { plan.FileId }, FileInfoService.GetFileInfoByParentId(folder.FileId).Select(f => f.FileId));
            Assert.Equal(new[] { oldFolder.FileId, plan.FileId }, FileInfoService.GetFileInfosByParentId(folder.FileId).Select(f => f.FileId));
            Assert.Equal(new[] { plan.FileId }, FileInfoService.GetFileInfoByPath(path + "/plan.doc").Select(f => f.FileId));
            // The path query leaves out files marked deleted.
            Assert.Empty(FileInfoService.GetFileInfoByPath(path + "/Old"));
            var deleted = FileInfoService.GetFileInfoByDelete().Select(f => f.FileId).ToList();
            Assert.Contains(oldFolder.FileId, deleted);
            Assert.DoesNotContain(plan.FileId, deleted);
        }

        [Fact]
        public void FilesAreSearchedByNameOwnerCreationDatesAndAttachmentName()
        {
            UserInfo owner = TestData.AddUser();
            string name = TestData.Unique("budget");
            FileInfo budget = AddFile(name, Document, owner, created: new DateTime(2026, 2, 10, 8, 30, 0));
            FileInfo minutes = AddFile("minutes.doc", Document, owner, created: new DateTime(2026, 3, 5, 14, 0, 0));
            // This is a deleted file with the same name as budget, which the name search must not
            // return.
            AddFile(name, Document, owner, ifDelete: 1);
            string attachment = TestData.Unique("scan");
            AddAttachment(minutes, attachment + ".pdf");

            // The arguments are name, owner id, attachment name, start and end; an empty string
            // leaves that filter out.
            Assert.Equal(new[] { budget.FileId }, FileInfoService.GetFileInfoByCondition(name, "", "", "", "").Select(f => f.FileId));
            Assert.Equal(new[] { budget.FileId, minutes.FileId }, FileInfoService.GetFileInfoByCondition("", owner.UserId, "", "", "").Select(f => f.FileId));
            // Only minutes was created within the given range, so budget drops out even though it
            // has the same owner.
            Assert.Equal(new[] { minutes.FileId }, FileInfoService.GetFileInfoByCondition("", owner.UserId, "", "2026-03-01", "2026-03-31").Select(f => f.FileId));
            // Searching by attachment name returns the file the attachment belongs to. Part of the
            // name is enough, since the stored name ends in .pdf.
            Assert.Equal(new[] { minutes.FileId }, FileInfoService.GetFileInfoByCondition("", "", attachment, "", "").Select(f => f.FileId));
        }

        [Fact]
        public void FileSearchIgnoresAHalfDateRangeAndFindsNothingForAnUnmatchedAttachment()
        {
            UserInfo owner = TestData.AddUser();
            FileInfo file = AddFile("notes.doc", Document, owner, created: new DateTime(2026, 2, 10));

            // With only a start date the range is ignored, so the file created before that start
            // is still found.
            Assert.Equal(new[] { file.FileId }, FileInfoService.GetFileInfoByCondition("", owner.UserId, "", "2026-03-01", "").Select(f => f.FileId));
            // The attachment filter combines with the owner filter, so a name that no attachment
            // has gives no files.
            Assert.Empty(FileInfoService.GetFileInfoByCondition("", owner.UserId, TestData.Unique("nothing"), "", ""));
        }

        [Fact]
        public void AttachmentsAreAddedWithFileModifiedListedSearchedAndDeleted()
        {
            FileInfo file = AddFile("contract.doc", Document, TestData.AddUser());
            string name = TestData.Unique("contract");
            AccessoryFile signed = AddAttachment(file, name + "-signed.pdf");
            AccessoryFile draft = AddAttachment(file, name + "-draft.pdf");
            Assert.Equal("contract.doc", signed.File.FileName);

            signed.AccessorySize = 4096;
            AccessoryFileService.ModifyAccessoryFile(signed);
            Assert.Equal(4096, AccessoryFileService.GetAccessoryFileByAccessoryId(signed.AccessoryId).AccessorySize);
            // Listing by file id returns the two attachments in the order they were added.
            Assert.Equal(new[] { signed.AccessoryId, draft.AccessoryId }, AccessoryFileService.GetAllAccessoryFiles(file.FileId).Select(a => a.AccessoryId));
            // A leading part of the name is enough to match, and here it picks only draft.
            Assert.Equal(new[] { draft.AccessoryId }, AccessoryFileService.GetAllAccessoryFilesByCondition(name + "-dr").Select(a => a.AccessoryId));
            Assert.Equal(2, AccessoryFileService.GetAllAccessoryFiles().Count(a => a.File.FileId == file.FileId));

            AccessoryFileService.DeleteAccessoryFile(signed);
            Assert.Null(AccessoryFileService.GetAccessoryFileByAccessoryId(signed.AccessoryId));
            AccessoryFile copy = AddAttachment(file, name + "-copy.pdf");
            // Unlike the file batch delete, this list with spaces, a non-numeric piece and a
            // quoted id raises nothing and still deletes draft and copy.
            AccessoryFileService.DeleteAccessoryFileByAccessoryIds(draft.AccessoryId + ", x,'" + copy.AccessoryId + "'");
            Assert.Empty(AccessoryFileService.GetAllAccessoryFiles(file.FileId));
        }
    }
}
