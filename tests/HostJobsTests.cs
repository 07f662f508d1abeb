/*
 * xUnit facts call the module through raw pointers and stack buffers. They cover object ids and
 * handles, array addressing and copying, opening records by id, loading linetypes and text styles,
 * DXF and DWG filing, and entity overrides such as transforms, grips and drawing. Most facts make
 * a fresh database with CreateDatabase, fetch records by name with FindRecord, and then inspect
 * the objects behind the ids' stubs directly.
 */
using System;
using System.IO;
using Xunit;
using Es = Acad.ErrorStatus;

public unsafe class HostJobsTests
{
    const string MC = "MapsContainer";
    static readonly AcDb.OpenMode R = AcDb.OpenMode.kForRead;

    static void Ok(Es es) => Assert.Equal(Es.eOk, es);

    /// <summary>
    /// Makes an entity of the named class at (x, 2, 3), so a copy or a read-back can be told from
    /// its source by x. kInitAppMsg is sent on every call, so no fact relies on another having sent
    /// it first.
    /// </summary>
    static AcDbEntity* New(string cls, double x = 1)
    {
        Module1.acrxEntryPoint(AcRx.AppMsgCode.kInitAppMsg, null);
        var e = (AcDbEntity*)Module1.acrxCreateObject(cls);
        e->position = new AcGePoint3d { x = x, y = 2, z = 3 };
        return e;
    }

    [Fact]
    public void IdsAndHandles()
    {
        AcDbStub s1 = default, s2 = default;
        AcDbObjectId a, b;
        // InitObjectId returns the id it filled, which lets it nest inside IsObjectIdNull; with no
        // stub given, the id is null.
        Assert.True(Module1.IsObjectIdNull(Module1.InitObjectId(&a)));
        Module1.InitObjectId(&a, &s1);
        Assert.True(!Module1.IsObjectIdNull(&a) && Module1.GetObjectIdStub(&a) == &s1);
        Module1.AssignObjectId(&b, &a);
        Assert.True(Module1.ObjectIdsEqual(&a, &b) && !Module1.ObjectIdsDiffer(&a, &b));
        Module1.InitObjectId(&b, &s2);
        Assert.True(!Module1.ObjectIdsEqual(&a, &b) && Module1.ObjectIdsDiffer(&a, &b));
        AcDbHardPointerId h;
        Assert.True(Module1.InitHardPointerId(&h, &a)->stub == &s1 && Module1.InitHardPointerId(&h)->stub == null);
        AcDbHandle x, y;
        // 0x500000007 holds 5 in its high 32 bits and 7 in its low 32 bits, so GetHandleLowPart
        // must give 7 and HandleAsUInt64 the whole value.
        ulong v = 0x500000007;
        Assert.Equal(v, *Module1.HandleAsUInt64(Module1.AssignHandle(&x, v)));
        Assert.Equal(7u, Module1.GetHandleLowPart(&x));
        Assert.Equal(v, Module1.InitHandle(&y, &v)->value);
    }

    [Fact]
    public void ArrayElementAccess()
    {
        // Element 2 must sit at twice the element size: 48 for 24-byte 3d points, 32 for 16-byte
        // 2d points, 16 for 8-byte pointers and ids, and 8 for ints. The pointer case assumes a
        // 64-bit process.
        var b = stackalloc byte[96];
        Point3dArray a3 = new() { buffer = (AcGePoint3d*)b };
        Point2dArray a2 = new() { buffer = (AcGePoint2d*)b };
        NativeArray ap = new() { buffer = (void**)b };
        IndexList ai = new() { buffer = (int*)b };
        ObjectIdArray ad = new() { buffer = (AcDbObjectId*)b };
        Assert.True(Module1.GetPointAt(&a3, 2) == b + 48 && Module1.GetPoint2dAt(&a2, 2) == b + 32);
        Assert.True(Module1.GetPointer(&ap, 2) == b + 16 && Module1.PointerAt(&ap, 2) == b + 16);
        Assert.True(Module1.IndexAt(&ai, 2) == b + 8 && Module1.ObjectIdAt(&ad, 2) == b + 16);
    }

    // 2 elements into a 2-element limit, in both branches: the rest stays 0.
    [Fact]
    public void CopiesMoveWholeElements()
    {
        var s = stackalloc long[12];
        var d = stackalloc long[12];
        for (int i = 0; i < 12; i++) s[i] = i + 1;
        // Check expects exactly the first 2 × words longs copied and the rest zero, where words is
        // the element size in longs: 3 for a 3d point, 2 for a 2d point, 1 for an id or pointer.
        void Check(int words)
        {
            for (int i = 0; i < 12; i++) Assert.Equal(i < 2 * words ? i + 1 : 0, d[i]);
            new Span<long>(d, 12).Clear();
        }
        foreach (bool m in new[] { false, true })
        {
            Module1.CopyPoints((AcGePoint3d*)d, 2, (AcGePoint3d*)s, 2, false, m); Check(3);
            Module1.CopyPoints2d((AcGePoint2d*)d, 2, (AcGePoint2d*)s, 2, false, m); Check(2);
            Module1.CopyObjectIds((AcDbObjectId*)d, 2, (AcDbObjectId*)s, 2, false, m); Check(1);
            Module1.CopyPointers((void**)d, 2, (void**)s, 2, false, m); Check(1);
            Module1.CopyGripData((AcDbGripData**)d, 2, (AcDbGripData**)s, 2, false, m); Check(1);
            // Two ints fill one long, which Check cannot express, so d[0] must equal s[0] and d[1]
            // must stay zero.
            Module1.CopyInts((int*)d, 2, (int*)s, 2, false, m);
            Assert.True(d[0] == s[0] && d[1] == 0);
            new Span<long>(d, 12).Clear();
        }
    }

    [Fact]
    public void CopyOverlapAndOverflow()
    {
        int* b = stackalloc int[] { 1, 2, 3, 4 };
        // b and b + 1 overlap. The expected 1, 1, 2, 3 needs all three ints read before any is
        // written; a forward element copy would give 1, 1, 1, 1.
        Module1.CopyInts(b + 1, 3, b, 3, false, true);
        Assert.Equal(new[] { 1, 1, 2, 3 }, new Span<int>(b, 4).ToArray());
        var src = stackalloc AcGePoint3d[2];
        src[0].x = 5;
        AcGePoint3d dst = default;
        // dst.x is checked only after both calls, so neither flag setting may copy two points into
        // a one-point limit, or x would read 5.
        Module1.CopyPoints(&dst, 1, src, 2, false, false);
        Module1.CopyPoints(&dst, 1, src, 2, false, true);
        Assert.Equal(0, dst.x);
    }

    [Fact]
    public void FreeBuffersAcceptNull()
    {
        Assert.True(Module1.FreePoint3dArrayBuffer(null, (AcGePoint3d*)Module1.@new(24), 1));
        Assert.True(Module1.FreePoint3dArrayBuffer(null, null, 0) && Module1.FreeObjectIdArrayBuffer(null, null, 0));
        Assert.True(Module1.FreePointerArrayBuffer(null, null, 0) && Module1.FreeIndexListBuffer(null, null, 0));
        Assert.True(Module1.FreeGripBuffer(null, null, 0) && Module1.FreePoint2dArrayBuffer(null, null, 0));
    }

    [Fact]
    public void FindFromStartAndReset()
    {
        AcDbStub s1 = default, s2 = default, s3 = default;
        var ids = stackalloc AcDbObjectId[] { new() { stub = &s1 }, new() { stub = &s2 } };
        ObjectIdArray arr = new() { buffer = ids, physicalLength = 2, logicalLength = 2 };
        AcDbObjectId other = new() { stub = &s3 };
        // The third argument is the start index. ids[1] is found from 1, ids[0] is not found from
        // 1, and an id on a third stub is not found from 0.
        Assert.True(Module1.ContainsObjectId(&arr, ids + 1, 1));
        Assert.False(Module1.ContainsObjectId(&arr, ids, 1) || Module1.ContainsObjectId(&arr, &other, 0));
        // After the reset, ids[0] is still in the buffer but is not found, so the search stops at
        // logicalLength.
        Assert.True(Module1.ResetObjectIdArray(&arr) == &arr && arr.logicalLength == 0);
        Assert.False(Module1.ContainsObjectId(&arr, ids, 0));
    }

    [Fact]
    public void OpensRecordsById()
    {
        var db = Module1.CreateDatabase();
        var w = AcDb.OpenMode.kForWrite;
        // Is checks that the open succeeded, handed back the object behind the id's stub, and left
        // that object at openedFor 2 after kForWrite.
        void Is(Es es, void* got, AcDbObjectId id)
        {
            Ok(es);
            Assert.True(got == id.stub->obj && id.stub->obj->openedFor == 2);
        }
        AcDbBlockTableRecord* b; AcDbViewport* v; AcDbViewportTableRecord* vr; AcDbTextStyleTableRecord* ts;
        AcDbLayerTableRecord* l; AcDbLayout* lo; AcDbViewportTable* vt; AcDbLinetypeTable* lt;
        var id = Module1.FindRecord(db->blockTable, "*Model_Space");
        Is(Module1.OpenBlockTableRecord(&b, id, w, false), b, id);
        Is(Module1.OpenViewport(&v, db->paperSpaceViewport, w, false), v, db->paperSpaceViewport);
        id = Module1.FindRecord(db->viewportTable, "*Active");
        Is(Module1.OpenViewportTableRecord(&vr, id, w, false), vr, id);
        id = Module1.FindRecord(db->textStyleTable, "Standard");
        Is(Module1.OpenTextStyleTableRecord(&ts, id, w, false), ts, id);
        id = Module1.FindRecord(db->layerTable, "0");
        Is(Module1.OpenLayerTableRecord(&l, id, w, false), l, id);
        Is(Module1.OpenLayout(&lo, db->modelLayout, w, false), lo, db->modelLayout);
        Is(Module1.OpenViewportTable(&vt, db->viewportTable, w, false), vt, db->viewportTable);
        Is(Module1.OpenLinetypeTable(db, &lt, w), lt, db->linetypeTable);
        // Marking the table unopened first means the 2 checked next comes from the database
        // overload's own open, not from the open above.
        db->viewportTable.stub->obj->openedFor = 0;
        Is(Module1.OpenViewportTable(db, &vt, w), vt, db->viewportTable);
    }

    [Fact]
    public void OpenChecksClass()
    {
        var db = Module1.CreateDatabase();
        var layer = Module1.FindRecord(db->layerTable, "0");
        AcDbBlockTableRecord* b; AcDbSymbolTableRecord* rec;
        // A layer record is refused as a block table record, with b set to null, but accepted as a
        // general symbol table record; a layout is refused even there.
        Assert.Equal(Es.eWrongObjectType, Module1.OpenBlockTableRecord(&b, layer, R, false));
        Assert.True(b == null);
        Ok(Module1.OpenSymbolTableRecord(&rec, layer, R, false));
        Assert.True(rec == layer.stub->obj);
        Assert.Equal(Es.eWrongObjectType, Module1.OpenSymbolTableRecord(&rec, db->modelLayout, R, false));
    }

    [Fact]
    public void OpenRefusesNullAndErasedIds()
    {
        var layer = Module1.FindRecord(Module1.CreateDatabase()->layerTable, "0");
        AcDbLayerTableRecord* l;
        Assert.Equal(Es.eNullObjectId, Module1.OpenLayerTableRecord(&l, default, R, false));
        // With the erased flag set, an open must fail with eWasErased unless the last argument is
        // true, which returns the record anyway.
        layer.stub->erased = 1;
        Assert.Equal(Es.eWasErased, Module1.OpenLayerTableRecord(&l, layer, R, false));
        Ok(Module1.OpenLayerTableRecord(&l, layer, R, true));
        Assert.True(l == layer.stub->obj);
    }

    [Fact]
    public void LoadsLinetypeFromFile()
    {
        var db = Module1.CreateDatabase();
        string path = Path.GetTempFileName();
        // DASHED has a 0.5 dash and a 0.25 gap: 2 dashes, and pattern length 0.75 with the gap
        // taken by absolute value. GAS lists .5, -.2 and -.25 plus a bracketed text item and must
        // give 3 dashes and 0.95, so the text item adds neither a dash nor length.
        File.WriteAllText(path, "*DASHED,Dashed __ __\nA,.5,-.25\n*GAS,Gas ---GAS---\nA,.5,-.2,[\"GAS\",STANDARD,S=.1,X=-0.1],-.25\n");
        fixed (char* n = "DASHED", f = path, h = "HIDDEN", m = path + ".none", g = "GAS")
        {
            Ok(Module1.MaploadLineTypeFile(db, n, f));
            var r = (AcDbLinetypeTableRecord*)Module1.FindRecord(db->linetypeTable, "DASHED").stub->obj;
            Assert.True(r->numDashes == 2 && r->patternLength == 0.75);
            Ok(Module1.MaploadLineTypeFile(db, g, f));
            r = (AcDbLinetypeTableRecord*)Module1.FindRecord(db->linetypeTable, "GAS").stub->obj;
            // 0.5 + 0.2 + 0.25 is not exact in doubles, hence the tolerance.
            Assert.True(r->numDashes == 3 && Math.Abs(r->patternLength - 0.95) < 1e-12);
            Assert.Equal(Es.eKeyNotFound, Module1.MaploadLineTypeFile(db, h, f));
            Assert.Equal(Es.eFileNotFound, Module1.MaploadLineTypeFile(db, n, m));
            Assert.Equal(Es.eDuplicateKey, Module1.MaploadLineTypeFile(db, n, f));
        }
        File.Delete(path);
    }

    [Fact]
    public void TextStyleByNameAndSymbolUtilities()
    {
        // MapfromAcDbTextStyle takes no database, so a fresh one becomes the working database
        // first.
        Module1.SetWorkingDatabase(Module1.CreateDatabase());
        AcGiTextStyle s = default;
        fixed (char* n = "Standard", x = "Nope")
        {
            Ok(Module1.MapfromAcDbTextStyle(&s, n));
            Assert.Equal(1.0, s.parameter.shared.data->xScale);
            Assert.Equal(Es.eKeyNotFound, Module1.MapfromAcDbTextStyle(&s, x));
        }
        Assert.True(Module1.GetSymbolUtilities() != null && Module1.GetSymbolUtilities() == Module1.acdbSymUtil());
    }

    [Fact]
    public void DxfRoundTrip()
    {
        // What the wrapper's DXF writer puts in f must read back through the container's reader
        // into a second entity: color, layer and linetype stubs, and position (4, 2, 3).
        var db = Module1.CreateDatabase();
        var a = New(MC, 4);
        a->color.value = 5;
        a->layerId = Module1.FindRecord(db->layerTable, "0");
        a->linetypeId = Module1.FindRecord(db->linetypeTable, "Continuous");
        AcDbDxfFiler f = default;
        Ok(Module1.WrapperDxfOutFields((MapsWrapper*)a, &f));
        var b = New(MC, 0);
        Ok(Module1.ReadContainerDxf((MapsContainer*)b, &f));
        Assert.True(b->color.value == 5 && b->layerId.stub == a->layerId.stub && b->linetypeId.stub == a->linetypeId.stub);
        Assert.Equal(a->position, b->position);
    }

    [Fact]
    public void ClosedObjectRefusesDxfInAndCopy()
    {
        var c = (MapsContainer*)New(MC);
        var pf = stackalloc AcDbDxfFiler[1];
        var pm = stackalloc AcGeMatrix3d[1];
        // A local whose address is taken cannot be used inside a lambda, so the filer, matrix and
        // result slot used in Assert.Throws are stackalloc'd.
        var e = stackalloc IntPtr[1];
        Module1.CloseObject((AcDbObject*)c);
        Assert.Throws<InvalidOperationException>(() => Module1.ReadContainerDxf(c, pf));
        Assert.Throws<InvalidOperationException>(() => Module1.GetTransformedCopy(c, pm, (AcDbEntity**)e));
    }

    [Fact]
    public void BadDxfSequenceLeavesEntity()
    {
        var a = New(MC, 4);
        a->color.value = 5;
        AcDbDxfFiler f = default;
        Module1.WrapperDxfOutFields((MapsWrapper*)a, &f);
        f.position = 12; // past the handle item
        var b = New(MC, 0);
        // The failed read must leave b as New made it, with color 0 and x 0, not a's 5 and 4.
        Assert.Equal(Es.eBadDxfSequence, Module1.ReadContainerDxf((MapsContainer*)b, &f));
        Assert.True(b->color.value == 0 && b->position.x == 0);
    }

    [Fact]
    public void DwgRoundTrip()
    {
        var d = New("MapDesignObj", 4);
        d->color.value = 3;
        AcDbDwgFiler f1 = default, f2 = default;
        Ok(Module1.MapDesignObjDwgOutFields((MapDesignObj*)d, &f1));
        var c = New("CALVEZAMapWrapper", 0);
        Ok(Module1.CalvezaMapWrapperDwgInFields((CALVEZAMapWrapper*)c, &f1));
        Assert.True(c->color.value == 3 && c->position.x == 4);
        Ok(Module1.CalvezaMapWrapperDwgOutFields((CALVEZAMapWrapper*)c, &f2));
        // Writing the wrapper back must give the same bytes the MapDesignObj wrote, so the two
        // classes' DWG fields match in order and size.
        Assert.True(new ReadOnlySpan<byte>(f1.data, f1.length).SequenceEqual(new ReadOnlySpan<byte>(f2.data, f2.length)));
    }

    [Fact]
    public void ArchiveDxfKeepsHandle()
    {
        var arch = (MapsDbArchive*)Module1.acrxCreateObject("MapsDbArchive");
        var id = Module1.AddToDatabase(Module1.CreateDatabase(), (AcDbObject*)arch);
        ulong h = id.stub->handle;
        AcDbDxfFiler f = default;
        Ok(Module1.WriteArchiveDxf(arch, &f));
        // The handle is overwritten before reading, so getting h back shows that ReadArchiveDxf
        // restores it from the filer.
        id.stub->handle = 99;
        Ok(Module1.ReadArchiveDxf(arch, &f));
        Assert.Equal(h, id.stub->handle);
    }

    [Fact]
    public void TransformedCopyIsMovedSameClass()
    {
        var a = New(MC);
        AcGeMatrix3d m = default;
        // The matrix is row-major 4×4: ones on the diagonal at 0, 5, 10 and 15, and the
        // translation (10, 20, 30) in the last column at 3, 7 and 11. The copy of (1, 2, 3) must
        // be a new object of the same class at (11, 22, 33), and the source must stay unchanged.
        m.entry[0] = m.entry[5] = m.entry[10] = m.entry[15] = 1;
        m.entry[3] = 10; m.entry[7] = 20; m.entry[11] = 30;
        AcDbEntity* e;
        Ok(Module1.GetTransformedCopy((MapsContainer*)a, &m, &e));
        Assert.True(e != a && e->obj.rx.isA == a->obj.rx.isA && a->position.x == 1);
        Assert.Equal(new AcGePoint3d { x = 11, y = 22, z = 33 }, e->position);
    }

    [Fact]
    public void GripsOnlyIndexZeroMoves()
    {
        var a = New(MC);
        var w = (MapsWrapper*)a;
        Point3dArray g = default;
        IndexList o = default, gi = default;
        Ok(Module1.WrapperGripPoints(w, &g, &o, &gi));
        Assert.True(g.logicalLength == 1 && g.buffer[0].Equals(a->position));
        int idx = 1;
        IndexList l = new() { buffer = &idx, physicalLength = 1, logicalLength = 1 };
        AcGeVector3d off = new() { x = 5 };
        // Index 1 names no grip, so x must stay 1; the status of that call is not checked. Moving
        // grip 0 by (5, 0, 0) then gives 6.
        Module1.WrapperMoveGripPoints(w, &l, &off);
        Assert.Equal(1, a->position.x);
        idx = 0;
        Ok(Module1.WrapperMoveGripPoints(w, &l, &off));
        Assert.Equal(6, a->position.x);
    }

    [Fact]
    public void ExtentsDrawAndTraits()
    {
        var db = Module1.CreateDatabase();
        var a = New(MC);
        a->color.value = 2;
        a->layerId = Module1.FindRecord(db->layerTable, "0");
        a->linetypeId = Module1.FindRecord(db->linetypeTable, "ByLayer");
        var w = (MapsWrapper*)a;
        AcDbExtents ext;
        // For this point entity, the extents collapse to the position, and world drawing emits one
        // single-vertex polyline there.
        Ok(Module1.WrapperGeomExtents(w, &ext));
        Assert.True(ext.min.Equals(a->position) && ext.max.Equals(a->position));
        AcGiWorldDraw wd = default;
        Module1.WrapperWorldDraw(w, &wd);
        Assert.True(wd.draw.polylineSizes.logicalLength == 1 && wd.draw.polylineSizes.buffer[0] == 1);
        Assert.Equal(a->position, wd.draw.vertices.buffer[0]);
        AcGiDrawableTraits t = default;
        Module1.WrapperSetTraits(w, &t);
        Assert.True(t.color.value == 2 && t.layerId.stub == a->layerId.stub && t.linetypeId.stub == a->linetypeId.stub);
    }

    [Fact]
    public void IntersectionsOnlyAtSamePosition()
    {
        var d = (MapDesignObj*)New("MapDesignObj");
        Point3dArray p = default;
        // p is not cleared between calls, so a count still at 1 means the entity at x 9, away from
        // the design at x 1, added no point.
        Ok(Module1.MapDesignObjIntersectWith(d, New(MC), AcDb.Intersect.kOnBothOperands, &p, 0, 0));
        Assert.Equal(1, p.logicalLength);
        Module1.MapDesignObjIntersectWith(d, New(MC, 9), AcDb.Intersect.kOnBothOperands, &p, 0, 0);
        Assert.Equal(1, p.logicalLength);
    }
}
