/*
 * Exercises PbxCommunicator's PBX profile store, login session, user list and login-grade list
 * against profile PBX1. Each session test starts with the LogIn helper, which reads the saved
 * profiles, loads PBX1 through NativeMethodWrapper, builds a PBXConnection with PBXInformation for
 * the profile's FPC and logs in. The tests then drive controllers that are given that connection.
 * The profile test edits the saved profiles directly and deletes what it adds, so the names TEST1
 * and TEST2 must stay free for it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NativeMethods;
using PbxCommunicator;
using PbxCommunicator.DataController;
using Xunit;

namespace Tests
{
    /// <summary>
    /// PbxCommunicator's profiles, session, users and login grades, against the PBX stand-in (stubs/NativeMethods), whose
    /// contents are out/Bin/PbxContents.txt and whose profiles start with PBX1 (out/Bin/PbxProfiles.txt).
    /// </summary>
    public class PbxSessionTests
    {
        // As LoginForm does: the profile is read, then the connection is set up and logged in.
        private static PBXConnection LogIn(string userId)
        {
            // Profiles are read first so that PBX1's data can be looked up when the connection is
            // set up.
            var profiles = new PbxDataController();
            profiles.ReadAllData(false);
            // The native side also needs PBX1's profile loaded before logging in; the assertion
            // stops the test here if the profile can't be read.
            Assert.True(NativeMethodWrapper.ReadPbxProfile("PBX1"));
            var connection = new PBXConnection();
            connection.SetLoginPBX(profiles.GetPbxData("PBX1"));
            // PBXInformation is built from the FPC of the profile just set, so SetLoginPBX has to
            // run first.
            connection.ConnectedPbxInformation = new PBXInformation(connection.ConnectedPBX.Fpc, true);
            connection.SetAccount(userId, "secret");
            string message;
            // On failure, the login's message becomes the assertion's text, so a refused login
            // shows its reason.
            Assert.True(connection.Login(out message), message);
            return connection;
        }

        [Fact]
        public void PbxProfilesAreListedAddedUpdatedAndDeleted()
        {
            var controller = new PbxDataController();
            controller.DeleteData("TEST1");     // left by an interrupted run
            controller.DeleteData("TEST2");
            // PBX1 has to be among the names read, because every other test logs in to it.
            Assert.True(controller.ReadAllData(false));
            Assert.Contains("PBX1", controller.PbxNameArray);

            var data = new PbxData { PbxName = "TEST1", Fug = "0", Fpc = "007", ConnectType = "2", IpAddress = "127.0.0.1", TcpPort = "60030", PbxClass = "ICS-NEXT" };
            // Each IsValid property is an empty string when its field passes, so joining all four
            // and comparing with "" checks them in one assertion.
            Assert.Equal("", data.IsValidPbxName + data.IsValidFpc + data.IsValidIpAddress + data.IsValidTcpPort);
            // The FPC is given as "007" and read back as "7": leading zeros are not kept.
            Assert.Equal("7", data.Fpc);
            Assert.True(controller.AppendData(data));
            // A second append under the same name is refused, so profile names stay unique.
            Assert.False(controller.AppendData(data));

            var renamed = new PbxData { PbxName = "TEST2", Fug = "0", Fpc = "8", ConnectType = "2", IpAddress = "127.0.0.1", TcpPort = "60031", PbxClass = "ICS-NEXT" };
            // UpdateData puts the TEST2 record in place of TEST1. A fresh controller then rereads
            // the saved profiles, which shows the change was stored and not only held in memory.
            Assert.True(controller.UpdateData("TEST1", renamed));
            var reread = new PbxDataController();
            reread.ReadAllData(false);
            Assert.Equal(new[] { "8", "60031" }, new[] { reread.GetPbxData("TEST2").Fpc, reread.GetPbxData("TEST2").TcpPort });
            Assert.Null(reread.GetPbxData("TEST1"));

            // Deleting the renamed profile leaves the saved profiles as they were before the test.
            Assert.True(controller.DeleteData("TEST2"));
            reread = new PbxDataController();
            reread.ReadAllData(false);
            Assert.Null(reread.GetPbxData("TEST2"));

            // A name with a '.' is refused by PbxData's own check.
            Assert.NotEqual("", new PbxData { PbxName = "PBX.2" }.IsValidPbxName);
        }

        [Fact]
        public void OutOfRangeFieldsTellTheRangeThatEachChecks()
        {
            // Each value is just over the bound its check reports: FPC 300 over 253, the third
            // octet 300 over 255, port 70000 over 65535.
            var data = new PbxData { Fpc = "300", IpAddress = "10.0.300.1", TcpPort = "70000" };
            string[] messages = { data.IsValidFpc, data.IsValidIpAddress, data.IsValidTcpPort };
            // The resource's range text (in the language of its satellite) with the range filled in, not "{0}" and "{1}".
            Assert.Equal(new[] { "0 253", "0 255", "0 65535" }, messages.Select(m => string.Join(" ", Regex.Matches(m, @"\d+").Cast<Match>().Select(n => n.Value))));
        }

        [Fact]
        public void SessionLogsInReadsThePbxAndLogsOut()
        {
            // The log in the working directory is deleted first, so the last record read after
            // logout comes from this session.
            File.Delete("PBX1.txt");
            PBXConnection connection = LogIn("operator");
            // GRADE 0x05 in the LOGIN reply: grade 5 on the local data memory, where AUIDL LIST has operator.
            Assert.Equal(new[] { "5", "LDM" }, new[] { connection.loginAccount.LoginGrade, connection.loginAccount.DataMemory });
            Assert.Equal(130, connection.ConnectedPBX.FormatID);

            string message;
            // ReadPbxInformation fills ConnectedPbxInformation, which the assertions below read.
            Assert.True(connection.ReadPbxInformation(out message), message);
            PBXInformation information = connection.ConnectedPbxInformation;
            Assert.Equal("HEAD OFFICE", information.SysData.OfficeName);
            Assert.Equal(PBXInformation.PbxTypes.SV9500, information.PbxType);
            Assert.Equal(PBXInformation.PBXType.SV9500_TYPE1_OTHER, information.UsedPbxType);
            Assert.Equal("07.20", information.ImatIssueString);
            Assert.Equal(31, information.SysData.MaxMg);
            Assert.True(connection.TkExpansionEnabled);

            Assert.True(connection.Logout());
            Assert.False(connection.Connected);
            // Log records are separated by blank lines (CRLF CRLF). The last one must be a
            // received record: a bracketed timestamp with six fractional digits, then upper-case
            // hex bytes separated by spaces.
            string[] log = File.ReadAllText("PBX1.txt").Split(new[] { "\r\n\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Matches(@"^\[\d\d/\d\d/\d\d \d\d:\d\d:\d\d:\d{6}\]@ Received:\r\n([0-9A-F]{2} )+[0-9A-F]{2}$", log.Last());

            // An account the PBX doesn't hold is refused and the connection closed.
            connection.SetAccount("nobody", "secret");
            // The same connection object is reused; SetAccount only swaps the credentials before
            // the next Login.
            Assert.False(connection.Login(out message));
            // In English under en-US (PbxCommunicator's "en" satellite resources), as XMAT's texts and the PBX's error messages are.
            Assert.Equal("Failed to connect to the PBX.\nThe user ID or password is incorrect.", message);
            Assert.False(connection.Connected);

            // A fresh admin session tests the forced disconnect, which must clear both Connected
            // and Logined.
            connection = LogIn("admin");
            Assert.True(connection.CompulsoryDisconnect());
            Assert.False(connection.Connected || connection.Logined);
        }

        [Fact]
        public void UsersAreListedAddedAndDeletedWithTheNetworkDuplicateCheck()
        {
            PBXConnection connection = LogIn("admin");
            var users = new UserDataController(connection);
            string message;
            // ListupData fills UserArray from the PBX; the expected list pins both the order and
            // each user's grade.
            Assert.Equal(SendResultType.normalEnd, users.ListupData(out message));
            Assert.Equal(new[] { "admin:0", "operator:5" }, users.UserArray.Select(u => u.UserId + ":" + u.LoginGrade));

            var result = new SendSignalResult();
            var user = new UserData("clerk", "LDM", "3", "pw", "pw");
            // The outcome comes back through the ref SendSignalResult: Value tells success, and
            // Message carries the reason, which becomes the assertion text.
            users.AppendData(user, ref result);
            Assert.True(result.Value, result.Message);
            // IsAlreadyDataExists is checked after the append and after the delete, so it has to
            // follow both changes.
            Assert.True(users.IsAlreadyDataExists("clerk"));
            users.DeleteData(user, ref result);
            Assert.True(result.Value, result.Message);
            Assert.False(users.IsAlreadyDataExists("clerk"));

            // netadmin is already held by node FPC 2 of the network (RNET lists FPC 1 and 2).
            result = new SendSignalResult();
            // Adding a user that another node of the network already holds is refused with error
            // number 19. The message ends with that node's FPC, and the user is not added to this
            // controller.
            users.AppendData(new UserData("netadmin", "NDM", "3", "pw", "pw"), ref result);
            Assert.False(result.Value);
            Assert.Equal(19, result.Errn);
            Assert.EndsWith("FPC : 2", result.Message);
            Assert.False(users.IsAlreadyDataExists("netadmin"));
            connection.Logout();
        }

        [Fact]
        public void LoginGradesAreListedAddedAndDeleted()
        {
            PBXConnection connection = LogIn("admin");
            var grades = new LoginGradeDataController(connection, null);
            string message;
            Assert.Equal(SendResultType.normalEnd, grades.ListupData(out message));
            LoginGradeData grade5 = grades.GetLoginGradeData("5", "LDM");
            // Grade 5's command bitmap must be valid and in the new format; its entry 1 is "C0"
            // followed by thirty zeros, 32 hex characters in all.
            Assert.True(grade5.CommandBitmap.IsValid && grade5.CommandBitmap.IsNewFormat);
            Assert.Equal("C0" + new string('0', 30), grade5.CommandBitmap[1]);

            var grade7 = new LoginGradeData("7", "LDM");
            // The new grade's bitmap is set up with MakePlainData before UpdateData sends it.
            grade7.CommandBitmap.MakePlainData();
            var result = new SendSignalResult();
            // UpdateData adds a grade that isn't held yet and keeps the very object passed, which
            // Assert.Same checks.
            grades.UpdateData(grade7, ref result);
            Assert.True(result.Value, result.Message);
            Assert.Same(grade7, grades.GetLoginGradeData("7", "LDM"));
            // The same result object is reused for the delete, so its Value reflects only the last
            // call.
            grades.DeleteData(grade7, ref result);
            Assert.True(result.Value, result.Message);
            Assert.Null(grades.GetLoginGradeData("7", "LDM"));
            connection.Logout();
        }
    }
}
