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
                e = Assert.Throws<RdmException>(() => stmt.ExecDirect("insert into item (id) values (1)"));
                Assert.Equal(RsqlErrorCode.eDUPLICATE, e.RsqlErrorCode);
            }
            using (RsqlLocal sql = Open("nothere", RdmOpenMode.OPEN_SHARED))
            {
                RsqlStatement stmt = sql.CreateStatement();
                RdmException e = Assert.Throws<RdmException>(() => stmt.ExecDirect("select 1"));
                Assert.Equal(RsqlErrorCode.eDBNOTOPEN, e.RsqlErrorCode);
            }
            Assert.False(File.Exists(Path.Combine(myRoot, "nothere.db")));
        }
    }
}
