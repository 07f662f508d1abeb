using Xunit;

// The module and the host stand-in keep process-wide state (working database, map database, load flags).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class StartTests
{
    [Fact]
    public void InitMessageRegistersTheFiveClasses()
    {
        Assert.Equal(AcRx.AppRetCode.kRetOK, Module1.acrxEntryPoint(AcRx.AppMsgCode.kInitAppMsg, null));
        foreach (string name in new[] { "MapsWrapper", "MapsContainer", "MapsDbArchive", "MapDesignObj", "CALVEZAMapWrapper" })
        {
            AcRxObject* obj = Module1.acrxCreateObject(name);
            Assert.True(obj != null);
            Assert.True(obj->isA == Module1.acrxFindClass(name));
        }
    }
}
