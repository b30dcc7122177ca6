/*
 * Checks the text RestoreStatus builds from restore result codes and from busy progress values. On
 * success it appends the file path, and when both progress values are -1 it gives the bare waiting
 * message.
 */
namespace Tests.WebCommUtils
{
    using ElveRo.WebCommUtils.Maintenance;
    using Xunit;

    public class RestoreStatusTests
    {
        [Fact]
        public void FormatsRestoreResultsAndProgress()
        {
            Assert.Equal("Restore on file system successfull M1:/PCD_BACKUP/x.sprg", RestoreStatus.Format(2, 3, -1, "M1:/PCD_BACKUP/x.sprg"));
            Assert.Equal("File system full", RestoreStatus.Format(-2, -5, -1, null));
            Assert.Equal("Restore completed", RestoreStatus.Format(1, 0, 0, null));
            Assert.Equal("Waiting for restore to complete Restore Userprogram 40", RestoreStatus.FormatBusy(6, 40));
            Assert.Equal("Waiting for restore to complete", RestoreStatus.FormatBusy(-1, -1));
        }
    }
}
