/*
 * Runs the shared job over TCP against the server from the collection fixture and checks behaviour
 * specific to TCP: chunked large-object reads, several result sets from one batch, numbers split
 * across network packets, and the error for an unreachable port. Each test opens its own database
 * name, so tests on the one shared server don't touch each other's tables.
 */
using System;
using System.Linq;
using Garrovia.Rdm.Sql;
using Garrovia.Rdm.Util;
using Xunit;

namespace Garrovia.Rdm.Tests
{
    [Collection("server")]
    public class RsqlTCPTests
    {
        private readonly RdmServer myServer;

        public RsqlTCPTests(RdmServer server)
        {
            myServer = server;
        }

        private RsqlTCP Open(string name)
        {
            return new RsqlTCP(new RdmHostInfo("localhost", myServer.Port), name, RdmOpenMode.OPEN_SHARED_CREAT_TRUNC);
        }

        [Fact]
        public void TheRsqlJobRunsOverTcp()
        {
            using (RsqlTCP sql = Open("tcpjob"))
            {
                RsqlJob.Run(sql);
            }
        }

        [Fact]
        public void LargeObjectsReadInChunksAndResultsFollowEachOther()
        {
            using (RsqlTCP sql = Open("tcpchunks"))
            {
                RsqlStatement stmt = RsqlJob.CreateItemTable(sql);
                stmt.ExecDirect("select data, notes from item where id = 1; select count(*) from item");
                RsqlRow row = stmt.Fetch();
                // With a null buffer, GetBytes returns the full length, 3000.
                Assert.Equal(RsqlJob.Blob.Length, row[0].GetBytes(0, null, 0, 0));
                byte[] bytes = new byte[RsqlJob.Blob.Length];
                for (int offset = 0; offset < bytes.Length; )
                {
                    // Each call returns the count it copied, which advances both the field offset
                    // and the buffer position; 3000 bytes take 30 reads of 100.
                    offset += (int)row[0].GetBytes(offset, bytes, offset, Math.Min(100, bytes.Length - offset));
                }
                Assert.Equal(RsqlJob.Blob, bytes);
                char[] chars = new char[RsqlJob.Clob.Length];
                for (int offset = 0; offset < chars.Length; )
                {
                    // 4390 characters take 57 reads of 77 and a last read of one character.
                    offset += (int)row[1].GetChars(offset, chars, offset, Math.Min(77, chars.Length - offset));
                }
                Assert.Equal(RsqlJob.Clob, new string(chars));

                // The semicolon-separated batch yields a second result set holding the count 2,
                // and no third.
                Assert.True(stmt.MoreResults());
                Assert.Equal(2L, stmt.Fetch()[0].AsInt64());
                Assert.False(stmt.MoreResults());

                RsqlError error = sql.GetRsqlError(RsqlErrorCode.eSYNTAX);
                Assert.False(string.IsNullOrEmpty(error.SqlState));
                Assert.False(string.IsNullOrEmpty(error.ErrMessage));
                RdmException e = Assert.Throws<RdmException>(() => stmt.ExecDirect("insert into item (id) values (2)"));
                Assert.Equal(RsqlErrorCode.eDUPLICATE, e.RsqlErrorCode);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task FloatsAndDoublesArrivingInPiecesAreReadWhole()
        {
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            // Connecting before AcceptSocket works because the listener queues the pending
            // connection.
            using (RPC rpc = new RPC(new RdmHostInfo("localhost", ((System.Net.IPEndPoint)listener.LocalEndpoint).Port)))
            using (System.Net.Sockets.Socket peer = listener.AcceptSocket())
            {
                // NoDelay and the pauses send each of the 12 bytes on its own, so the reads must
                // gather four and then eight bytes across several receives.
                peer.NoDelay = true;
                byte[] wire = { 0x3f, 0xc0, 0, 0, 0x40, 0x02, 0, 0, 0, 0, 0, 0 };
                System.Threading.Tasks.Task sending = System.Threading.Tasks.Task.Run(() =>
                {
                    foreach (byte b in wire)
                    {
                        peer.Send(new[] { b });
                        System.Threading.Thread.Sleep(10);
                    }
                });
                Assert.Equal(1.5f, rpc.ReadSingle());
                Assert.Equal(2.25, rpc.ReadDouble());
                // Awaiting the sender surfaces any exception it raised.
                await sending;
            }
            listener.Stop();
        }

        [Fact]
        public void APortWhereNothingListensIsACommunicationError()
        {
            System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener leaves a port that was just free with nothing listening on it.
            listener.Stop();
            RdmException e = Assert.Throws<RdmException>(() => new RsqlTCP(new RdmHostInfo("localhost", port), "db", RdmOpenMode.OPEN_SHARED));
            Assert.Equal(RsqlErrorCode.eSQL_COMERROR, e.RsqlErrorCode);
        }
    }
}
