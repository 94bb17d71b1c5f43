/*
 * Exercises clsPackageProvider as the package service page calls it. The tests cover tasks with
 * their optional settings, generator sheets and column formats, mail attachments and images,
 * file-copy sources, precondition and switch conditions, approvers, and multipart uploads over
 * HTTP. Shared helpers come from PackageTests through the static using, and each test starts from
 * a new package under a fresh mark. Saves return lists of the rows written, deletes return counts
 * with an error message, and lookups of unknown IDs return null. A save with a stale
 * SYS_UpdatedKey is expected to change nothing.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PrilaNor.BISuit.BizLogic.BizData;
using PrilaNor.BISuit.Framework;
using PrilaNor.BISuit.Portal.Data;
using Xunit;
using static BISuit.Tests.PackageTests;

namespace BISuit.Tests
{
    /// <summary>
    /// Tasks of a package and their settings through clsPackageProvider, as svcPackageProvider
    /// calls it.
    /// </summary>
    public class PackageTaskTests
    {
        /// <summary>
        /// Passes only the task, email and file-copy arguments of Set_Package_Task_Update, with
        /// nulls for the rest. A null result means the save was refused and fails the test here.
        /// </summary>
        private static ArrayList SaveTask(clsPackageProvider provider, Hashtable task, Hashtable email = null, Hashtable fileCopy = null)
        {
            ArrayList saved = provider.Set_Package_Task_Update(task, null, null, null, null, email, null, fileCopy, null);
            Assert.NotNull(saved);
            return saved;
        }

        private static string NewTask(clsPackageProvider provider, string packageID, string name, string category = "ExecSQL")
        {
            // clsArrayOpr.GetValue picks the TaskID out of the saved rows.
            return clsArrayOpr.GetValue(SaveTask(provider, Row("PackageID", packageID, "TaskName", name, "TaskCategory", category)), "TaskID");
        }

        [Fact]
        public void TaskIsSavedWithEverySettingInOneTransactionThenListedAndLogicDeleted()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, m);
            string databaseID = NewDatabase(m);
            string tableID = Save(new dtCOMMDataTable(Repository.Admin()), "DatabaseID", databaseID, "DataTableName", "T" + m);
            string fieldA = Save(new dtCOMMDataTableField(Repository.Admin()), "DataTableID", tableID, "FieldName", "A", "FieldOrdinal", 1);
            string fieldB = Save(new dtCOMMDataTableField(Repository.Admin()), "DataTableID", tableID, "FieldName", "B", "FieldOrdinal", 2);

            ArrayList saved = provider.Set_Package_Task_Update(
                Row("PackageID", packageID, "TaskGroupIDs", "g1", "TaskName", "Fetch", "TaskCategory", "FetchDB", "SequenceValue", 2,
                    "DstDatabaseID", databaseID, "DstDataTableID", tableID),
                Row("LogicType", "AND", "MaxCheckTimes", 3), new ArrayList { Row("TableFieldID", fieldB, "SrcFieldName", "b", "DataFormat", "0.00") },
                Row("FileNameTemplate", "a.csv"), Row("FileCategory", "xlsx"), Row("MailBody", "<b>x</b>"), Row("MsgContent", "hi"),
                Row("IsZip", 1), Row("RetryTimes", 2));
            Assert.Equal(8, saved.Count);
            Hashtable task = Saved(saved);
            string taskID = (string)task["TaskID"];
            // Each getter reads one setting back by the task's ID. The expected DstDatabaseName is
            // db followed by the mark, as created by NewDatabase.
            Assert.Equal("db" + m, provider.Get_Package_TaskItem(taskID)["DstDatabaseName"]);
            Assert.Equal(3, provider.Get_Package_Task_PreConditionInfo(taskID)["MaxCheckTimes"]);
            Assert.Equal("a.csv", provider.Get_Package_Task_FileInfo(taskID)["FileNameTemplate"]);
            Assert.Equal("xlsx", provider.Get_Package_Task_GenerateInfo(taskID)["FileCategory"]);
            Assert.Equal("<b>x</b>", provider.Get_Package_Task_EmailInfo(taskID)["MailBody"]);
            Assert.Equal("hi", provider.Get_Package_Task_WXMessageInfo(taskID)["MsgContent"]);
            Assert.Equal(1, provider.Get_Package_Task_FileCopyInfo(taskID)["IsZip"]);
            Assert.Equal(2, provider.Get_Package_Task_CaseSettingInfo(taskID)["RetryTimes"]);
            // Unknown or empty IDs give null rather than an empty row.
            Assert.Null(provider.Get_Package_TaskItem("nope"));
            Assert.Null(provider.Get_Package_Task_CaseSettingInfo("nope"));
            Assert.Null(provider.Get_Package_Task_PreConditionInfo(""));
            // The mapping is shown on the fields of the target table.
            Assert.Equal(",b", Column(provider.Get_Package_Task_DBMappingList(taskID, tableID), "SrcFieldName"));

            NewTask(provider, packageID, "First");
            int count;
            // Both tasks come back with g1 as the group argument. Passing taskID as the third
            // argument leaves that task out of the list.
            Assert.Equal("First,Fetch", Column(provider.Get_Package_TaskList(packageID, "g1", null, 0, 10, out count), "TaskName"));
            Assert.Equal("First", Column(provider.Get_Package_TaskList(packageID, null, taskID, 0, 10, out count), "TaskName"));

            // A save replaces the mapping; one with a stale key changes nothing.
            Hashtable renamed = Saved(provider.Set_Package_Task_Update(Row("TaskID", taskID, "SYS_UpdatedKey", task["SYS_UpdatedKey"], "TaskName", "Fetch2"),
                null, new ArrayList { Row("TableFieldID", fieldA, "SrcFieldName", "a") }, null, null, null, null, null, null));
            Assert.Null(provider.Set_Package_Task_Update(Row("TaskID", taskID, "SYS_UpdatedKey", "stale", "TaskName", "Lost"), null, null, null, null, null, null, null, null));
            // So does one whose precondition fails, though a mapping comes with it.
            Assert.Null(provider.Set_Package_Task_Update(Row("TaskID", taskID, "SYS_UpdatedKey", renamed["SYS_UpdatedKey"], "TaskName", "Lost"),
                Row("PreConditionID", "unknown", "MaxCheckTimes", 4), new ArrayList { Row("TableFieldID", fieldB, "SrcFieldName", "b") }, null, null, null, null, null, null));
            // Only field A has a mapping now, so the column reads "a,". The first save's mapping
            // for B was replaced, and the mapping for B sent with the refused save never landed.
            Assert.Equal("a,", Column(provider.Get_Package_Task_DBMappingList(taskID, tableID), "SrcFieldName"));
            Assert.Equal("Fetch2", provider.Get_Package_TaskItem(taskID)["TaskName"]);
            // The logic delete uses renamed, whose SYS_UpdatedKey is the current one.
            AssertLogicDelete(provider.Set_Package_Task_LogicDelete, renamed);
            Assert.Equal("First", Column(provider.Get_Package_TaskList(packageID, null, null, 0, 10, out count), "TaskName"));

            // A step that throws rolls the save back, and the provider saves again.
            Assert.ThrowsAny<Exception>(() => provider.Set_Package_Task_Update(Row("PackageID", packageID, "TaskName", "Broken"),
                Row("MaxCheckTimes", "many"), null, null, null, null, null, null, null));
            NewTask(provider, packageID, "After");
            // Broken is absent from the list, and the newer After is listed ahead of First.
            Assert.Equal("After,First", Column(provider.Get_Package_TaskList(packageID, null, null, 0, 10, out count), "TaskName"));
        }

        [Fact]
        public void GeneratorSheetsAndTheirColumnFormatsAreEditedAndDeletedTogether()
        {
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, Repository.NewMark());
            string taskID = NewTask(provider, packageID, "Gen", "GenerateExcel");
            NewTask(provider, packageID, "Fetch", "FetchDB");
            // Only the GenerateExcel task appears in the generate list; the FetchDB task is left
            // out.
            Assert.Equal("Gen", Column(provider.Get_Package_Task_GenerateList(packageID), "TaskName"));

            // S2 is saved before S1 yet listed after it, with SheetIndex 2 against 1.
            Hashtable sheet = Saved(provider.Set_Package_GenSheet_Update(Row("TaskID", taskID, "SheetName", "S2", "SheetIndex", 2, "DataScript", "select 1 where 1<2")));
            Saved(provider.Set_Package_GenSheet_Update(Row("TaskID", taskID, "SheetName", "S1", "SheetIndex", 1)));
            string sheetID = (string)sheet["SheetID"];
            Assert.Equal("S1,S2", Column(provider.Get_Package_Task_SheetList(taskID), "SheetName"));
            Assert.Equal("select 1 where 1<2", provider.Get_Package_Task_SheetInfo(sheetID)["DataScript"]);
            Assert.Null(provider.Get_Package_Task_SheetInfo("nope"));

            // Formats are saved in the order B, A, C and are expected to list as A, B, C.
            Hashtable format = Saved(provider.Get_Package_Task_SheetColumnFormat_Update(Row("SheetID", sheetID, "ColumnName", "B", "ColumnWidth", 9)));
            Saved(provider.Get_Package_Task_SheetColumnFormat_Update(Row("SheetID", sheetID, "ColumnName", "A")));
            Saved(provider.Get_Package_Task_SheetColumnFormat_Update(Row("SheetID", sheetID, "ColumnName", "C")));
            Assert.Equal("A,B,C", Column(provider.Get_Package_Task_SheetColumnFormatList(sheetID), "ColumnName"));
            Assert.Equal(9, provider.Get_Package_Task_SheetColumnFormat_Item((string)format["ColumnFormatID"])["ColumnWidth"]);
            Assert.Null(provider.Get_Package_Task_SheetColumnFormat_Item("nope"));
            string errMsg;
            // Deletes take the saved rows themselves and return how many rows went.
            Assert.Equal(1, provider.Get_Package_Task_SheetColumnFormat_Delete(new ArrayList { format }, out errMsg));
            Assert.Equal("A,C", Column(provider.Get_Package_Task_SheetColumnFormatList(sheetID), "ColumnName"));
            Assert.Equal(1, provider.Set_Package_GenSheet_Delete(new ArrayList { sheet }, out errMsg));
            // Deleting the sheet also removes its remaining column formats, A and C.
            Assert.Empty(provider.Get_Package_Task_SheetColumnFormatList(sheetID));
            Assert.Equal("S1", Column(provider.Get_Package_Task_SheetList(taskID), "SheetName"));
            // Each delete method used in this test is also checked for its refusal case.
            AssertRefused(provider.Set_Package_GenSheet_Delete);
            AssertRefused(provider.Get_Package_Task_SheetColumnFormat_Delete);
        }

        [Fact]
        public void MailAttachmentsAndImagesAreUploadedListedAndDeleted()
        {
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, Repository.NewMark());
            // Passing mail settings with the task creates an email record, and its EMailID is read
            // from the saved rows.
            string emailID = clsArrayOpr.GetValue(SaveTask(provider, Row("PackageID", packageID, "TaskName", "Mail"), Row("MailSubject", "s")), "EMailID");
            string relatedID = NewTask(provider, packageID, "Gen", "GenerateExcel");
            // One temporary file serves both uploads and is deleted right after them. The image
            // bytes read back later show its content was stored by then.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes("bytes"));
            Assert.True(provider.Set_Package_Task_EMail_UploadAttachment(emailID, "b.txt", path));
            Assert.True(provider.Set_Package_Task_EMail_UploadEmbeddedImg(emailID, "i.png", ".png", path));
            File.Delete(path);
            // This update adds a task-related attachment pointing at the Gen task. The attachment
            // list then holds the uploaded file and the related task, which gives "b.txt," and
            // ",Gen".
            Saved(provider.Set_Package_Task_Email_Update(Row("EMailID", emailID, "IsTaskRelated", 1, "RelatedTaskID", relatedID, "AttachSequence", 1)));

            ArrayList attachments = provider.Get_Package_Task_EmailAttachmentList(emailID);
            Assert.Equal("b.txt,", Column(attachments, "AttachmentFileName"));
            Assert.Equal(",Gen", Column(attachments, "RelatedTaskName"));
            ArrayList images = provider.Get_Package_Task_EmailImgList(emailID);
            // The stored image bytes decode to the text written to the file above.
            Assert.Equal("bytes", Encoding.UTF8.GetString((byte[])((Hashtable)images[0])["ImgByteData"]));
            string errMsg;
            // Two attachments are deleted (the uploaded file and the task-related entry) and one
            // image.
            Assert.Equal(2, provider.Set_Package_Task_EMail_DeleteAttachment(attachments, out errMsg));
            Assert.Equal(1, provider.Set_Package_Task_EMail_DeleteEmbeddedImg(images, out errMsg));
            Assert.Empty(provider.Get_Package_Task_EmailAttachmentList(emailID));
            Assert.Empty(provider.Get_Package_Task_EmailImgList(emailID));
            AssertRefused(provider.Set_Package_Task_EMail_DeleteAttachment);
            AssertRefused(provider.Set_Package_Task_EMail_DeleteEmbeddedImg);
        }

        [Fact]
        public void FileCopySourcesAreUploadedOrTakenFromTasksAndDeleted()
        {
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, Repository.NewMark());
            // Passing file-copy settings with the task creates the FileCopyID that is read back
            // next.
            string taskID = clsArrayOpr.GetValue(SaveTask(provider, Row("PackageID", packageID, "TaskName", "Copy"), null, Row("DstFolderNameTemplate", "/out")), "TaskID");
            string fileCopyID = (string)provider.Get_Package_Task_FileCopyInfo(taskID)["FileCopyID"];
            string path = Path.GetTempFileName();
            Assert.True(provider.Set_Package_Task_FileCopy_Upload(fileCopyID, "a.csv", ".csv", path));
            File.Delete(path);
            // A second source names a task instead of a file. The list then shows the uploaded
            // file first and this entry second.
            Saved(provider.Set_Package_Task_FileCopySrcItem_Update(Row("FileCopyID", fileCopyID, "LocationCategory", "task", "RelatedTaskID", taskID)));

            ArrayList items = provider.Get_Package_Task_FileCopySrcItemsList(fileCopyID);
            Assert.Equal("file,task", Column(items, "LocationCategory"));
            Assert.Equal("a.csv,", Column(items, "SpecificFileName"));
            Assert.Equal(",Copy", Column(items, "RelatedTaskName"));
            string errMsg;
            Assert.Equal(2, provider.Set_Package_Task_FileCopy_DeleteSrcItem(items, out errMsg));
            Assert.Empty(provider.Get_Package_Task_FileCopySrcItemsList(fileCopyID));
            AssertRefused(provider.Set_Package_Task_FileCopy_DeleteSrcItem);
        }

        [Fact]
        public void PreconditionItemsNestInGroupsAndSetTheTaskFlag()
        {
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, Repository.NewMark());
            string taskID = NewTask(provider, packageID, "Task");
            // The parameter gives the condition item a value to compare, and its ParamName shows
            // up in the precondition list.
            string parameterID = (string)Saved(provider.Set_Package_ParameterSet_Update(Row("PackageID", packageID, "ParamName", "Flag")))["ParameterID"];
            // The group uses the task ID as its ConditionSetID and has IsGroup 1. The item below
            // points to it through ParentConditionItemID.
            Hashtable group = Saved(provider.Set_Package_Task_ConditionItem_Update(Row("TaskID", taskID, "ConditionSetID", taskID,
                "ConditionCategory", "precondition", "IsGroup", 1, "LogicType", "OR", "SortIndex", 1)));
            Hashtable item = Saved(provider.Set_Package_Task_ConditionItem_Update(Row("TaskID", taskID, "ConditionSetID", taskID,
                "ConditionCategory", "precondition", "ParentConditionItemID", group["ConditionItemID"], "ParameterID", parameterID,
                "CompareType", "Equal", "CompareValue", "1", "SortIndex", 2)));

            ArrayList items = provider.Get_Package_Task_PreConditionList(taskID);
            Assert.Equal(",Flag", Column(items, "ParamName"));
            // The item's structure path is the group's ID followed by its own, so nesting is
            // carried by concatenated IDs.
            Assert.Equal((string)group["ConditionItemID"] + item["ConditionItemID"], ((Hashtable)items[1])["ConditionItemStructurePath"]);
            Assert.Equal(2, provider.Get_Package_Task_ConditionList(taskID).Count);
            Assert.Equal("1", provider.Get_Package_Task_ConditionItem((string)item["ConditionItemID"])["CompareValue"]);
            Assert.Null(provider.Get_Package_Task_ConditionItem("nope"));
            // The flag is recomputed on request: it is 1 while precondition items exist and 0
            // after they are logically deleted.
            provider.Update_Package_Task_HasPreConditionFlag(taskID);
            Assert.Equal(1, provider.Get_Package_TaskItem(taskID)["hasPreCondition"]);

            string errMsg;
            // Order matters here. The group is refused while it still holds the item, and the
            // stale-key delete is refused too. So the item is removed first and the group after
            // it.
            Assert.Equal(0, provider.Set_Package_Task_ConditionItem_LogicDelete(new ArrayList { group }, out errMsg));
            Assert.Equal("The group is not empty, please remove sub items first.", errMsg);
            Assert.Equal(0, provider.Set_Package_Task_ConditionItem_LogicDelete(new ArrayList { Row("ConditionItemID", item["ConditionItemID"], "SYS_UpdatedKey", "stale") }, out errMsg));
            Assert.Equal(1, provider.Set_Package_Task_ConditionItem_LogicDelete(new ArrayList { item }, out errMsg));
            Assert.Equal(1, provider.Set_Package_Task_ConditionItem_LogicDelete(new ArrayList { group }, out errMsg));
            provider.Update_Package_Task_HasPreConditionFlag(taskID);
            Assert.Equal(0, provider.Get_Package_TaskItem(taskID)["hasPreCondition"]);
        }

        [Fact]
        public void SwitchBranchesLeadToTasksAndHoldTheirConditions()
        {
            clsPackageProvider provider = Provider();
            string packageID = NewPackage(provider, Repository.NewMark());
            string nextID = NewTask(provider, packageID, "Next");
            string switchTaskID = NewTask(provider, packageID, "Switch", "LogicSwitch");
            // The Yes branch leads to Next; the No branch has no next task.
            Hashtable branch = Saved(provider.Set_Package_Task_ConditionSwitch_Update(Row("TaskID", switchTaskID, "SwitchName", "Yes", "SortIndex", 1, "NextTaskID", nextID)));
            Saved(provider.Set_Package_Task_ConditionSwitch_Update(Row("TaskID", switchTaskID, "SwitchName", "No", "SortIndex", 2)));
            string switchID = (string)branch["SwitchID"];
            // Both items use the switch ID as their set, but only the LogicCondition item
            // (CompareValue 1) is expected in the sub-condition list.
            Saved(provider.Set_Package_Task_ConditionItem_Update(Row("TaskID", switchTaskID, "ConditionSetID", switchID, "ConditionCategory", "LogicCondition", "CompareValue", "1")));
            Saved(provider.Set_Package_Task_ConditionItem_Update(Row("TaskID", switchTaskID, "ConditionSetID", switchID, "ConditionCategory", "precondition", "CompareValue", "2")));

            Assert.Equal("Yes,No", Column(provider.Get_Package_Task_ConditionSwitchList(switchTaskID), "SwitchName"));
            Assert.Equal("Next", provider.Get_Package_Task_ConditionSwitchItem(switchID)["NextTaskName"]);
            Assert.Null(provider.Get_Package_Task_ConditionSwitchItem("nope"));
            Assert.Equal("1", Column(provider.Get_Package_Task_ConditionSwitch_SubConditionList(switchTaskID, switchID), "CompareValue"));
            AssertLogicDelete(provider.Set_Package_Task_ConditionSwitch_LogicDelete, branch);
            Assert.Equal("No", Column(provider.Get_Package_Task_ConditionSwitchList(switchTaskID), "SwitchName"));
        }

        [Fact]
        public void ApproversAreAddedOnceEachThenEditedAndDeleted()
        {
            string m = Repository.NewMark();
            clsPackageProvider provider = Provider();
            string taskID = NewTask(provider, NewPackage(provider, m), "Approve", "ApproveNode");
            string userID = Save(new dtCOMMUser(Repository.Admin()), "Name", "U" + m);
            string groupID = Save(new dtCOMMApproverGroup(Repository.Admin()), "ApproverGroupName", "G" + m);
            // The second call repeats the same user with empty group and other IDs and returns
            // false, so each approver is added only once.
            Assert.True(provider.Set_Package_Task_Approvers_Update(taskID, userID, null, null, "Employee"));
            Assert.False(provider.Set_Package_Task_Approvers_Update(taskID, userID, "", "", "Employee"));
            Assert.True(provider.Set_Package_Task_Approvers_Update(taskID, null, groupID, null, "ApproverGroup"));

            ArrayList approvers = provider.Get_Package_Task_Approvers_List(taskID);
            // The list holds the group first and the user second, which shows in the empty halves
            // of each column.
            Assert.Equal(",U" + m, Column(approvers, "ApproverName"));
            Assert.Equal("G" + m + ",", Column(approvers, "ApproverGroupName"));
            Hashtable approver = (Hashtable)approvers[1];
            // An edit needs the current SYS_UpdatedKey. The stale edit returns null, and
            // ApproveSequence stays at 2.
            Saved(provider.Set_Package_Task_ApproversItem_Update(Row("NodeApproverID", approver["NodeApproverID"], "SYS_UpdatedKey", approver["SYS_UpdatedKey"], "ApproveSequence", 2)));
            Assert.Null(provider.Set_Package_Task_ApproversItem_Update(Row("NodeApproverID", approver["NodeApproverID"], "SYS_UpdatedKey", "stale", "ApproveSequence", 3)));
            Assert.Equal(2, ((Hashtable)provider.Get_Package_Task_Approvers_List(taskID)[1])["ApproveSequence"]);
            string errMsg;
            Assert.Equal(2, provider.Set_Package_Task_ApproversItem_Delete(approvers, out errMsg));
            Assert.Empty(provider.Get_Package_Task_Approvers_List(taskID));
            AssertRefused(provider.Set_Package_Task_ApproversItem_Delete);
        }

        [Fact]
        public void UploadsArriveAsMultipartFormsOverHttp()
        {
            clsPackageProvider provider = Provider();
            ArrayList saved = SaveTask(provider, Row("PackageID", NewPackage(provider, Repository.NewMark()), "TaskName", "Up"), Row("MailSubject", "s"), Row("IsZip", 0));
            string emailID = clsArrayOpr.GetValue(saved, "EMailID"), fileCopyID = clsArrayOpr.GetValue(saved, "FileCopyID");
            PortalHttpTests http = new PortalHttpTests();
            // Signs in as the default admin over HTTP before the uploads go to the package service
            // page.
            http.Call("Data/svcLoginProvider.aspx?method=ValidateUserLoginInfo", "UserName=admin&Password=admin&LoginMode=user");
            string page = "Data/svcPackageProvider.ashx?method=";
            byte[] content = Encoding.UTF8.GetBytes("a;b\r\n1;2");

            // The same method takes both attachments and embedded images, chosen by the
            // ContentType field.
            Assert.Contains("\"IsSuccess\":1", http.Upload(page + "Set_Package_Task_EMail_UploadAttachment", Row("EMailID", emailID, "ContentType", "Attachment"), "a.csv", content));
            Assert.Contains("\"IsSuccess\":1", http.Upload(page + "Set_Package_Task_EMail_UploadAttachment", Row("EMailID", emailID, "ContentType", "EmbededImg"), "i.png", content));
            // A failed upload leaves its file in the dated folder, without the client's extension;
            // the next upload goes on beside it.
            string failed = http.Upload(page + "Set_Package_Task_EMail_UploadAttachment", Row("EMailID", new string('x', 33), "ContentType", "Attachment"), "b.csv", content);
            // The 33-character EMailID is expected to make this upload fail.
            Assert.Contains("\"IsSuccess\":0", failed);
            Assert.DoesNotContain(".csv", failed);
            Assert.Contains("\"IsSuccess\":1", http.Upload(page + "Set_Package_Task_FileCopy_Upload", Row("FileCopyID", fileCopyID), "c.csv", content));
            // Takes the failed upload's Src path from its JSON reply, resolves it under the web
            // folder five levels above the test output, and deletes that file.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web" + Regex.Match(failed, "\"Src\":\"([^\"]+)\"").Groups[1].Value));
            Assert.Equal("a.csv", Column(provider.Get_Package_Task_EmailAttachmentList(emailID), "AttachmentFileName"));
            // The stored image bytes equal the uploaded content, and the file-copy source keeps
            // the .csv extension of the uploaded name.
            Assert.Equal(content, ((Hashtable)provider.Get_Package_Task_EmailImgList(emailID)[0])["ImgByteData"]);
            Assert.Equal(".csv", Column(provider.Get_Package_Task_FileCopySrcItemsList(fileCopyID), "FileExtension"));
        }
    }
}
