/*
 * Covers the message services: message types, messages with a sender and a time window, recipients
 * linked by message id, read marks tying a message to a user, and personal notes. Each test adds
 * its own rows, usually under a unique sender or user id, so queries can be narrowed within a
 * database shared with other tests. The tests pin down behaviour that callers rely on. List
 * queries shorten content while single reads return it whole, and the time search only takes
 * messages lying wholly inside the window. The two batch-delete methods parse their
 * comma-separated id strings differently: one throws on a bad piece and the other skips it.
 */
using System;
using System.Linq;
using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    [Collection("database")]
    public class MessageTests
    {
        /// <summary>
        /// Nine and Five bound one working day and serve both as message times and as the search
        /// window in several tests.
        /// </summary>
        static readonly DateTime Nine = new DateTime(2026, 4, 1, 9, 0, 0);
        static readonly DateTime Five = new DateTime(2026, 4, 1, 17, 0, 0);

        [Fact]
        public void MessageTypesAreAddedModifiedListedAndDeleted()
        {
            MessageType notice = MessageTypeService.AddMessageType(new MessageType { MessageTypeName = "Notice", MessageDesc = "For all" });
            MessageType memo = MessageTypeService.AddMessageType(new MessageType { MessageTypeName = "Memo", MessageDesc = "For one" });
            notice.MessageDesc = "For everyone";
            MessageTypeService.ModifyMessageType(notice);
            Assert.Equal("For everyone", MessageTypeService.GetMessageTypeByMessageTypeId(notice.MessageTypeId).MessageDesc);
            // Counting only the two new ids keeps rows from other tests out of the result.
            Assert.Equal(2, MessageTypeService.GetAllMessageTypes().Count(t => t.MessageTypeId == notice.MessageTypeId || t.MessageTypeId == memo.MessageTypeId));
            MessageTypeService.DeleteMessageType(notice);
            Assert.Null(MessageTypeService.GetMessageTypeByMessageTypeId(notice.MessageTypeId));
        }

        [Fact]
        public void MessagesAreAddedModifiedListedBySenderAndTimeAndDeleted()
        {
            string sender = TestData.Unique("sender");
            Message first = MessageService.AddMessage(TestData.NewMessage(sender, Nine, Five));
            Message second = MessageService.AddMessage(TestData.NewMessage(sender, Nine.AddDays(1), Five.AddDays(1)));
            Assert.Equal(Nine, first.BeginTime);

            first.Title = "Changed";
            MessageService.ModifyMessage(first);
            Assert.Equal("Changed", MessageService.GetMessageByMessageId(first.MessageId).Title);
            // GetMessages filters by sender and returns the messages in insertion order.
            Assert.Equal(new[] { first.MessageId, second.MessageId }, MessageService.GetMessages(sender).Select(m => m.MessageId));
            // For a sender, GetMessageToUser returns a single message, the first one added, and a
            // later test shows its content comes back unshortened.
            Assert.Equal(first.MessageId, MessageService.GetMessageToUser(sender).MessageId);
            Assert.Contains(MessageService.GetMessagesByTime(Nine, Five), m => m.MessageId == first.MessageId);
            Assert.Equal(2, MessageService.GetAllMessages().Count(m => m.FromUserId == sender));

            MessageService.DeleteMessage(first);
            Assert.Null(MessageService.GetMessageByMessageId(first.MessageId));
            Message third = MessageService.AddMessage(TestData.NewMessage(sender, Nine, Five));
            // A space after the comma is accepted by this batch delete, whereas a trailing comma
            // throws.
            Assert.True(MessageService.DeleteMessageMessageIds(second.MessageId + ", " + third.MessageId));
            Assert.Empty(MessageService.GetMessages(sender));
            // With no messages left, GetMessageToUser answers null while GetMessages answers an
            // empty list.
            Assert.Null(MessageService.GetMessageToUser(sender));
        }

        [Fact]
        public void ListsShortenContentToSevenCharactersWhileGetByIdGivesItWhole()
        {
            string sender = TestData.Unique("sender");
            Message longer = MessageService.AddMessage(TestData.NewMessage(sender, Nine, Five, "ABCDEFGHIJ"));
            MessageService.AddMessage(TestData.NewMessage(sender, Nine, Five, "ABCDEFG"));

            // Content longer than seven characters is cut to its first seven with "..." appended,
            // so ten letters become seven plus dots; content of exactly seven stays as it is.
            Assert.Equal(new[] { "ABCDEFG...", "ABCDEFG" }, MessageService.GetMessages(sender).Select(m => m.Content));
            Assert.Equal("ABCDEFG...", MessageService.GetAllMessages().Single(m => m.MessageId == longer.MessageId).Content);
            Assert.Equal("ABCDEFG...", MessageService.GetMessagesByTime(Nine, Five).Single(m => m.MessageId == longer.MessageId).Content);
            // Single-row reads skip the shortening and return the stored content.
            Assert.Equal("ABCDEFGHIJ", MessageService.GetMessageByMessageId(longer.MessageId).Content);
            Assert.Equal("ABCDEFGHIJ", MessageService.GetMessageToUser(sender).Content);
        }

        [Fact]
        public void TimeWindowTakesOnlyMessagesWhollyInsideItEndsIncluded()
        {
            string sender = TestData.Unique("sender");
            DateTime day = new DateTime(2026, 4, 20);
            // The window runs from hour nine to hour seventeen. This message matches it exactly,
            // the next ends an hour after it and the last starts an hour before it, so only this
            // one qualifies and both ends count as inside.
            Message exact = MessageService.AddMessage(TestData.NewMessage(sender, day.AddHours(9), day.AddHours(17)));
            MessageService.AddMessage(TestData.NewMessage(sender, day.AddHours(10), day.AddHours(18)));
            MessageService.AddMessage(TestData.NewMessage(sender, day.AddHours(8), day.AddHours(12)));

            var found = MessageService.GetMessagesByTime(day.AddHours(9), day.AddHours(17)).Where(m => m.FromUserId == sender);
            Assert.Equal(new[] { exact.MessageId }, found.Select(m => m.MessageId));
        }

        [Fact]
        public void BatchDeleteOfMessagesThrowsOnABadPieceAndDeletesNothing()
        {
            Message message = MessageService.AddMessage(TestData.NewMessage(TestData.Unique("sender"), Nine, Five));
            // The trailing comma leaves an empty piece that fails integer parsing with
            // FormatException, and the message survives, so nothing is deleted when any piece is
            // bad.
            Assert.Throws<FormatException>(() => MessageService.DeleteMessageMessageIds(message.MessageId + ","));
            Assert.NotNull(MessageService.GetMessageByMessageId(message.MessageId));
        }

        [Fact]
        public void RecipientsAreAddedModifiedListedAndDeleted()
        {
            // Unique recipient ids keep per-user queries free of other tests' rows.
            string ann = TestData.Unique("ann"), bob = TestData.Unique("bob");
            int messageId = MessageService.AddMessage(TestData.NewMessage("boss", Nine, Five)).MessageId;
            int otherId = MessageService.AddMessage(TestData.NewMessage("boss", Nine, Five)).MessageId;
            MessageToUser toAnn = MessageToUserService.AddMessageToUser(new MessageToUser { MessageId = messageId, ToUserId = ann, IfRead = 0 });
            MessageToUser toBob = MessageToUserService.AddMessageToUser(new MessageToUser { MessageId = messageId, ToUserId = bob, IfRead = 0 });
            MessageToUserService.AddMessageToUser(new MessageToUser { MessageId = otherId, ToUserId = ann, IfRead = 0 });

            toAnn.IfRead = 1;
            MessageToUserService.ModifyMessageToUser(toAnn);
            Assert.Equal(1, MessageToUserService.GetMessageToUserById(toAnn.Id).IfRead);
            // Looking up by message id gives one recipient row, the first added for that message.
            Assert.Equal(toAnn.Id, MessageToUserService.GetMessageToUserByMessageId(messageId).Id);
            // The int overload lists a message's recipients and the string overload lists a
            // recipient's messages, both in insertion order.
            Assert.Equal(new[] { ann, bob }, MessageToUserService.GetMessageToUser(messageId).Select(m => m.ToUserId));
            Assert.Equal(new[] { messageId, otherId }, MessageToUserService.GetMessageToUser(ann).Select(m => m.MessageId));
            // GetAllMessageToUsers agrees with the string overload of GetMessageToUser here; they
            // differ only when nothing matches, as a later test shows.
            Assert.Equal(new[] { messageId, otherId }, MessageToUserService.GetAllMessageToUsers(ann).Select(m => m.MessageId));
            Assert.Contains(MessageToUserService.GetAllMessage(), m => m.Id == toBob.Id && m.ToUserId == bob);

            MessageToUserService.DeleteMessageToUser(toBob);
            Assert.Null(MessageToUserService.GetMessageToUserById(toBob.Id));
            MessageToUserService.DeleteMessageToUserByMessageId(messageId);
            // Once a message has no recipients, the list lookup answers null rather than an empty
            // list.
            Assert.Null(MessageToUserService.GetMessageToUser(messageId));
            // The remaining row is found by its message id and then deleted by its own id.
            MessageToUserService.DeleteMessageToUserById(MessageToUserService.GetMessageToUserByMessageId(otherId).Id);
            Assert.Empty(MessageToUserService.GetAllMessageToUsers(ann));
        }

        [Fact]
        public void RecipientBatchDeleteSkipsBadPiecesAndSendsNothingWithoutAValidId()
        {
            int first = MessageService.AddMessage(TestData.NewMessage("boss", Nine, Five)).MessageId;
            int second = MessageService.AddMessage(TestData.NewMessage("boss", Nine, Five)).MessageId;
            MessageToUserService.AddMessageToUser(new MessageToUser { MessageId = first, ToUserId = "ann", IfRead = 0 });
            MessageToUserService.AddMessageToUser(new MessageToUser { MessageId = second, ToUserId = "ann", IfRead = 0 });

            // Pieces that are blank or not numbers are skipped, and a string holding no valid id,
            // or null, still answers true.
            Assert.True(MessageToUserService.DeleteMessageToUserMessageIds("x, ,"));
            Assert.True(MessageToUserService.DeleteMessageToUserMessageIds(null));
            // Spaces and quotes around ids are tolerated, so both rows are removed while the x
            // piece is passed over.
            Assert.True(MessageToUserService.DeleteMessageToUserMessageIds(" " + first + ", x ,'" + second + "'"));
            Assert.Null(MessageToUserService.GetMessageToUser(first));
            Assert.Null(MessageToUserService.GetMessageToUser(second));
        }

        [Fact]
        public void RecipientListsAnswerNullOrEmptyWhenNothingMatches()
        {
            string nobody = TestData.Unique("nobody");
            // The list and single lookups answer null when nothing matches, but
            // GetAllMessageToUsers answers an empty list, so callers must handle both shapes.
            Assert.Null(MessageToUserService.GetMessageToUser(nobody));
            Assert.Null(MessageToUserService.GetMessageToUser(int.MaxValue));
            Assert.Null(MessageToUserService.GetMessageToUserByMessageId(int.MaxValue));
            Assert.Empty(MessageToUserService.GetAllMessageToUsers(nobody));
        }

        [Fact]
        public void ReadMarksAreAddedModifiedListedAndDeleted()
        {
            UserInfo reader = TestData.AddUser();
            Message news = MessageService.AddMessage(TestData.NewMessage("boss", Nine, Five));
            Message later = MessageService.AddMessage(TestData.NewMessage("boss", Nine, Five));

            ReadCommonMessage mark = ReadCommonMessageService.AddReadCommonMessage(new ReadCommonMessage { Message = news, User = reader });
            ReadCommonMessage other = ReadCommonMessageService.AddReadCommonMessage(new ReadCommonMessage { Message = later, User = reader });
            Assert.Equal(news.MessageId, mark.Message.MessageId);
            Assert.Equal(reader.UserName, mark.User.UserName);
            // TouserID looks up read marks by user id and returns one mark, the first added for
            // that user.
            Assert.Equal(mark.ReadId, ReadCommonMessageService.TouserID(reader.UserId).ReadId);

            mark.Message = later;
            // ModifyReadCommonMessage reports true when a row was updated; the mark now points at
            // the later message.
            Assert.True(ReadCommonMessageService.ModifyReadCommonMessage(mark));
            Assert.Equal(later.MessageId, ReadCommonMessageService.GetReadCommonMessageByID(mark.ReadId).Message.MessageId);
            Assert.Equal(2, ReadCommonMessageService.GetAllReadCommonMessage().Count(r => r.User.UserId == reader.UserId));

            Assert.True(ReadCommonMessageService.DeleteReadCommonMessage(mark));
            // Both delete paths report true when a row was removed.
            Assert.True(ReadCommonMessageService.DeleteReadCommonMessageByID(other.ReadId));
            Assert.Null(ReadCommonMessageService.GetReadCommonMessageByID(mark.ReadId));
            // With no marks left for the user, TouserID answers null.
            Assert.Null(ReadCommonMessageService.TouserID(reader.UserId));
        }

        [Fact]
        public void ReadMarkModifyAndDeleteAnswerFalseWhenNoRowMatched()
        {
            var missing = new ReadCommonMessage { ReadId = int.MaxValue, Message = new Message { MessageId = 1 }, User = new UserInfo { UserId = "ann" } };
            // No read mark has id int.MaxValue here, so both calls report false rather than
            // throwing.
            Assert.False(ReadCommonMessageService.ModifyReadCommonMessage(missing));
            Assert.False(ReadCommonMessageService.DeleteReadCommonMessage(missing));
        }

        [Fact]
        public void NotesAreAddedWithCreatorModifiedListedAndDeleted()
        {
            UserInfo writer = TestData.AddUser();
            // AddMyNote returns the note with its creator filled in, so the user name can be
            // checked directly.
            MyNote note = MyNoteService.AddMyNote(new MyNote { NoteTitle = "Call", NoteContent = "Call the bank", CreateTime = Nine, CreateUser = writer });
            MyNote other = MyNoteService.AddMyNote(new MyNote { NoteTitle = "Post", NoteContent = "Post the letters", CreateTime = Five, CreateUser = writer });
            Assert.Equal(writer.UserName, note.CreateUser.UserName);

            note.NoteContent = "Call the bank at ten";
            MyNoteService.ModifyMyNote(note);
            Assert.Equal("Call the bank at ten", MyNoteService.GetMyNoteByNoteId(note.NoteId).NoteContent);
            // Filtered by creator, notes come back in insertion order.
            Assert.Equal(new[] { note.NoteId, other.NoteId }, MyNoteService.GetAllMyNotes().Where(n => n.CreateUser.UserId == writer.UserId).Select(n => n.NoteId));

            MyNoteService.DeleteMyNote(note);
            Assert.Null(MyNoteService.GetMyNoteByNoteId(note.NoteId));
        }
    }
}
