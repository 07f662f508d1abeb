// The CAD host's part and no more: a working drawing database, the module started through its entry
// point, and its jobs called on that database.
using System;

unsafe
{
    AcDbDatabase* db = Module1.CreateDatabase();
    Module1.SetWorkingDatabase(db);
    Console.WriteLine($"init message: {Module1.acrxEntryPoint(AcRx.AppMsgCode.kInitAppMsg, null)}");

    MapsContainer* container = (MapsContainer*)Module1.acrxCreateObject("MapsContainer");
    Module1.AddToDatabase(db, (AcDbObject*)container);
    container->wrapper.entity.color.value = 3;
    container->wrapper.entity.position = new AcGePoint3d { x = 1, y = 2, z = 3 };
    AcDbDxfFiler filer = default;
    Console.WriteLine($"DXF out: {Module1.WrapperDxfOutFields((MapsWrapper*)container, &filer)}, {filer.length} bytes");

    MapsContainer* copy = (MapsContainer*)Module1.acrxCreateObject("MapsContainer");
    Console.WriteLine($"DXF in: {Module1.ReadContainerDxf(copy, &filer)}");
    AcDbEntity* read = (AcDbEntity*)copy;
    Console.WriteLine($"came back: colour {read->color.value}, position ({read->position.x}, {read->position.y}, {read->position.z})");

    AcDbLayerTableRecord* layer;
    Acad.ErrorStatus es = Module1.OpenLayerTableRecord(&layer, Module1.FindRecord(db->layerTable, "0"), AcDb.OpenMode.kForRead, false);
    Console.WriteLine($"layer \"0\": {es}, name {new string(layer->rec.name)}");
}
