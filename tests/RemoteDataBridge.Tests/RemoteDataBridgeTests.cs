using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using RemoteDataAccess;
using RemoteDataService;
using Xunit;

public class RemoteDataBridgeTests : IDisposable
{
    readonly int port;
    ServiceHost host;
    readonly RemoteDataBridge bridge = new RemoteDataBridge();
    /// <summary>
    /// One owner value, passed by ref to every provider call the tests make.
    /// </summary>
    object owner = "";

    public RemoteDataBridgeTests()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = StandInService.Open(port);
        bridge.Set_Appserver("127.0.0.1", port.ToString());
    }

    public void Dispose()
    {
        bridge.Dispose();
        // Abort shuts the host down at once instead of waiting for open sessions.
        host.Abort();
    }

    void Apply(string provider, string lines)
    {
        int errors;
        Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes(lines), -1, out errors, ref owner));
        Assert.Equal(0, errors);
    }

    string Read(string provider, int count, out int recsOut)
    {
        object parameters = DBNull.Value;
        return Encoding.UTF8.GetString((byte[])bridge.AS_GetRecords(provider, count, out recsOut, 0, null, ref parameters, ref owner));
    }

    [Fact]
    public void LoginReturnsTheUserAndLoginCount()
    {
        object dataOut;
        string error;
        Assert.Equal(0, bridge.ProgramLogin(new object[] { "login-user" }, out dataOut, out error));
        Assert.Equal(new object[] { "login-user", 1 }, dataOut);
    }

    [Fact]
    public void RefusedLoginReturnsOneAndTheServiceText()
    {
        object dataOut;
        string error;
        Assert.Equal(1, bridge.ProgramLogin(new object[] { "" }, out dataOut, out error));
        Assert.Contains("user is missing", error);
    }

    [Fact]
    public void ReadReturnsTheFirstCountRecords()
    {
        Apply("read", "a\nb\nc\n");
        int recsOut;
        // Three records are stored, and Count 2 takes the first two. They are joined with "\n" and
        // no trailing newline, giving "a\nb".
        Assert.Equal("a\nb", Read("read", 2, out recsOut));
        Assert.Equal(2, recsOut);
    }

    [Fact]
    public void AppliedUpdatesAreStoredAndNullResultIsDBNull()
    {
        Apply("apply", "first\n");
        Apply("apply", "second\n");
        int recsOut;
        // Count -1 returns every record, and the two applies append in order.
        Assert.Equal("first\nsecond", Read("apply", -1, out recsOut));
    }

    [Fact]
    public void ProviderNamesListProvidersWithRecords()
    {
        Apply("names", "x\n");
        Assert.Contains("names", ((string)bridge.AS_GetProviderNames()).Split(','));
    }

    [Fact]
    public void ParamsReturnTheLastExecutedCommand()
    {
        object parameters = "p1";
        bridge.AS_Execute("exec", "update t set a = 1", ref parameters, ref owner);
        // AS_Execute does not change the ref parameters value passed in.
        Assert.Equal("p1", parameters);
        Assert.Equal("update t set a = 1", bridge.AS_GetParams("exec", ref owner));
    }

    [Fact]
    public void DataRequestJoinsTheData()
    {
        Assert.Equal("a,1", bridge.AS_DataRequest("data", new object[] { "a", 1 }));
    }

    [Fact]
    public void RowRequestReturnsTheRow()
    {
        Assert.Equal("row", bridge.AS_RowRequest("rows", "row", 0, ref owner));
    }

    [Fact]
    public void GenericHandsBackItsData()
    {
        object dataOut;
        Assert.Equal(2, bridge.Generic(new object[] { "x", 5 }, out dataOut));
        Assert.Equal(new object[] { "x", 5 }, dataOut);
    }

    [Fact]
    public void ServerDateIsTheServiceClock()
    {
        Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ExitsAreUpdated()
    {
        // There is no assertion; the test passes as long as the call throws nothing.
        bridge.ActualizarSalidas("PRG01");
    }

    [Fact]
    public void ProgramPathsAreBuiltForEachProgram()
    {
        object dataOut;
        bridge.BuscarPathProgramaArreglo(new object[] { "nm001", "nm002" }, "params", "A", "ana", out dataOut);
        Assert.Equal(new object[] { "params/A/ana/nm001", "params/A/ana/nm002" }, dataOut);
    }

    [Fact]
    public void RmtCountsItsItems()
    {
        Assert.Equal(3, bridge.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void SqlRunsForTheAssignedCompany()
    {
        bridge.AsignaEmpresa(new object[] { "ACME" });
        object dataOut;
        string error;
        Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "ACME", "select 1" }, dataOut);
        Assert.Equal("", error);
    }

    [Fact]
    public void DBNullParamsAndDataAreSentAsOneEmptyString()
    {
        Apply("dbnull", "r\n");
        object parameters = DBNull.Value;
        int recsOut;
        bridge.AS_GetRecords("dbnull", -1, out recsOut, 0, "", ref parameters, ref owner);
        // DBNull is sent as a one-element array holding "". Joining that array gives "", and
        // parameters comes back as "".
        Assert.Equal("", parameters);
        Assert.Equal("", bridge.AS_DataRequest("dbnull", DBNull.Value));
    }

    [Fact]
    public void ServiceFaultComesBackAsComExceptionWithItsText()
    {
        int recsOut;
        COMException error = Assert.Throws<COMException>(() => Read("no-records", -1, out recsOut));
        Assert.Equal("Provider no-records holds no records", error.Message);
    }

    [Fact]
    public void ReadAfterRestartLogsInAgainWithTheLastPayload()
    {
        object dataOut;
        string error;
        bridge.ProgramLogin(new object[] { "restart-user" }, out dataOut, out error);
        Apply("restart", "kept\n");
        host.Abort();
        host = StandInService.Open(port);
        int recsOut;
        // The read succeeds after the restart. Going by the test name, the bridge logs in again
        // with the last login payload, which raises the user's count to 2.
        Assert.Equal("kept", Read("restart", -1, out recsOut));
        bridge.ProgramLogin(new object[] { "restart-user" }, out dataOut, out error);
        // One explicit login before the restart, one repeated by the bridge, and this one give 3.
        Assert.Equal(new object[] { "restart-user", 3 }, dataOut);
    }

    [Fact]
    public void NonArrayToRmtIsComExceptionNamingTheCast()
    {
        // A string is passed where an object array is expected. The cast failure reaches the
        // caller as a COMException whose message names InvalidCastException.
        COMException error = Assert.Throws<COMException>(() => bridge.GenerarRMT("not an array"));
        Assert.Contains("System.InvalidCastException", error.Message);
    }
}
