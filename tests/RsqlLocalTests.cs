/*
 * Runs the shared job and the error checks against an embedded engine whose files live in a
 * temporary directory. xUnit builds a new instance for each test, so each test gets its own
 * directory, which Dispose removes with everything in it.
 */
using System;
using System.IO;
using Garrovia.Rdm.Sql;
using Xunit;

namespace Garrovia.Rdm.Tests
{
    public class RsqlLocalTests : IDisposable
    {
        private readonly string myRoot = Directory.CreateTempSubdirectory("rdm").FullName;

        public void Dispose()
        {
            Directory.Delete(myRoot, true);
        }

        private RsqlLocal Open(string name, RdmOpenMode mode)
        {
            return new RsqlLocal(name, mode, RdmTfsType.TfsTypeEmbed, myRoot);
        }

        [Fact]
        public void TheRsqlJobRunsInProcess()
        {
            using (RsqlLocal sql = Open("db", RdmOpenMode.OPEN_SHARED_CREAT))
            {
                RsqlJob.Run(sql);
            }
        }

        [Fact]
        public void EngineErrorsReachTheCaller()
        {
            using (RsqlLocal sql = Open("db", RdmOpenMode.OPEN_SHARED_CREAT))
            {
                RsqlStatement stmt = RsqlJob.CreateItemTable(sql);
                RdmException e = Assert.Throws<RdmException>(() => stmt.ExecDirect("select * from missing"));
                Assert.Equal(RsqlErrorCode.eTABNOTFOUND, e.RsqlErrorCode);
                // CreateItemTable already inserted id 1, so this insert is a duplicate key.
                e = Assert.Throws<RdmException>(() => stmt.ExecDirect("insert into item (id) values (1)"));
                Assert.Equal(RsqlErrorCode.eDUPLICATE, e.RsqlErrorCode);
                // The engine's own texts are copied, not freed.
                RsqlError error = sql.GetRsqlError(RsqlErrorCode.eSYNTAX);
                Assert.False(string.IsNullOrEmpty(error.SqlState));
                Assert.False(string.IsNullOrEmpty(error.ErrMessage));
            }
            // Without the create flag, an absent database fails with eNODB and no database file is
            // left behind.
            RdmException notFound = Assert.Throws<RdmException>(() => Open("nothere", RdmOpenMode.OPEN_SHARED));
            Assert.Equal(RsqlErrorCode.eNODB, notFound.RsqlErrorCode);
            Assert.False(File.Exists(Path.Combine(myRoot, "nothere.db")));
        }
    }
}
