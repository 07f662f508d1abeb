/*
 * xUnit facts cover the module's data helpers and its process-wide state. These include
 * annotation-family factories, clones, destructors and saves; NativeList holders grown with
 * ListAdd; MapDesignObj nodes, lines and face queries; queries on the ItemStruct behind a
 * MapsContainer; drawing, value and COM helpers; and the map database, DllMain reason and module
 * load state. Small helpers build fixtures with known contents, and facts that change process-wide
 * state put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;
using Dir = Annotation.DirectionInViewport;
using Pos = Annotation.PositionInViewport;

public unsafe class ModuleJobsTests
{
    static Point3D P(double x, double y, double z = 0) => new Point3D { x = x, y = y, z = z };

    static int[] Ints(void* p, int n) => new Span<int>(p, n).ToArray();

    static double[] Doubles(void* p, int n) => new Span<double>(p, n).ToArray();

    /// <summary>
    /// Adds n positions with x = 1..n and directions with x = -1..-n, so clones and saves can be
    /// checked against known numbers. The slot ListAdd returns is written as the new element.
    /// </summary>
    static Annotation* Annot(int n)
    {
        Annotation* a = (Annotation*)Module1.CreateItemNum();
        for (int i = 1; i <= n; i++)
        {
            ((Pos*)Module1.ListAdd(&a->positions, sizeof(Pos)))->position.x = i;
            ((Dir*)Module1.ListAdd(&a->directions, sizeof(Dir)))->direction.x = -i;
        }
        return a;
    }

    /// <summary>
    /// Gathers the points in a Point3DHolder and hands them to AddNodes in one call.
    /// </summary>
    static MapDesignObj* Design(params Point3D[] points)
    {
        Module1.acrxEntryPoint(AcRx.AppMsgCode.kInitAppMsg, null);
        MapDesignObj* m = (MapDesignObj*)Module1.acrxCreateObject("MapDesignObj");
        Point3DHolder h = default;
        foreach (Point3D p in points) *(Point3D*)Module1.ListAdd(&h, sizeof(Point3D)) = p;
        Module1.AddNodes(m, &h);
        return m;
    }

    /// <summary>
    /// Runs the constructor on raw storage from AllocateObject and passes the item pointer as a
    /// long; a null item gives a container without an item.
    /// </summary>
    static MapsContainer* Container(ItemStruct* item) => Module1.ConstructMapsContainer((MapsContainer*)Module1.AllocateObject((ulong)sizeof(MapsContainer)), (long)item);

    [Fact]
    public void FactoriesConstructAndTypeIdsDiffer()
    {
        // Each of the 13 factories must give an object whose first 32 bytes are zero, and the
        // eight type ids, fetched with a null argument, must all differ.
        foreach (Storable* p in new[] { Module1.CreateAnnotAlignType(), Module1.CreateAnnotationViewType(), Module1.CreateAnnotMod(), Module1.CreateAnnotation(), Module1.CreateItemNum(), Module1.CreateElevations(), Module1.CreateAliasTexts(), Module1.CreateDuctSets(), Module1.CreateDimension(), Module1.CreateCustomObjText(), Module1.CreateDuctSizes(), Module1.CreateMapsCadInfo(), Module1.CreateMapsXtraInfo() })
            Assert.Equal(new byte[32], new Span<byte>(p, 32).ToArray());
        int[] ids = { Module1.GetAnnotationTypeId(null), Module1.GetAliasTextsTypeId(null), Module1.GetDimensionTypeId(null), Module1.GetDuctSetsTypeId(null), Module1.GetDuctSizesTypeId(null), Module1.GetElevationsTypeId(null), Module1.GetMapsCadInfoTypeId(null), Module1.GetItemNumTypeId(null) };
        Assert.Equal(ids.Length, new HashSet<int>(ids).Count);
    }

    [Fact]
    public void ClonesOwnACopyOfThePositions()
    {
        Annotation* src = Annot(2);
        Pos* p = (Pos*)src->positions.list.items;
        Dir* d = (Dir*)src->directions.list.items;
        AliasTexts* target = (AliasTexts*)Module1.CreateAliasTexts();
        Assert.True(Module1.AssignAliasTexts(target, (AliasTexts*)src) == target);
        // Each clone, and the target filled by AssignAliasTexts, must hold two positions in a
        // buffer of its own, with its second position equal to src's; PositionsEqual reports
        // equality as 1.
        foreach (Annotation* c in new[] { Module1.CloneAnnotation(src), Module1.CloneAliasTexts((AliasTexts*)src), Module1.CloneCustomObjText((CustomObjText*)src), (Annotation*)target })
            Assert.True(c->positions.list.count == 2 && (Pos*)c->positions.list.items != p && Module1.PositionsEqual(Module1.GetPositionAt(&c->positions, 1), p + 1) == 1);
        Assert.True(Module1.PositionsEqual(p, p + 1) == 0 && Module1.DirectionsEqual(d, d + 1) == 0);
        // Assigning src to itself must return src and keep its buffer and values; a null target
        // gives null.
        Assert.True(Module1.AssignAliasTexts((AliasTexts*)src, (AliasTexts*)src) == src && (Pos*)src->positions.list.items == p && p[1].position.x == 2);
        Assert.True(Module1.AssignAliasTexts(null, target) == null);
        // The clone must carry the 42 held in the 29th long (bytes 224 to 231), so the MapsCadInfo
        // copy reaches at least that far.
        long* info = stackalloc long[29];
        info[28] = 42;
        Assert.Equal(42, ((long*)Module1.CloneMapsCadInfo((MapsCadInfo*)info))[28]);
    }

    [Fact]
    public void DeletingDestructorsKeepTheMemory()
    {
        Annotation*[] a = new Annotation*[8];
        for (int i = 0; i < 8; i++) a[i] = Annot(1);
        // Each deleting destructor called with 0 must return the object and empty both lists, but
        // leave the object itself allocated, so the loop frees each one with NativeMemory.Free.
        void*[] back = { Module1.DeleteAnnotation(a[0], 0), Module1.DeleteAliasTexts((AliasTexts*)a[1], 0), Module1.DeleteDimension((Dimension*)a[2], 0), Module1.DeleteDuctSets((DuctSets*)a[3], 0), Module1.DeleteDuctSizes((DuctSizes*)a[4], 0), Module1.DeleteElevations((Elevations*)a[5], 0), Module1.DeleteItemNum((ItemNum*)a[6], 0), Module1.DeleteCustomObjText((CustomObjText*)a[7], 0) };
        for (int i = 0; i < 8; i++)
        {
            Assert.True(back[i] == a[i] && a[i]->positions.list.items == null && a[i]->directions.list.items == null);
            NativeMemory.Free(a[i]);
        }
    }

    [Fact]
    public void SavesWriteRecordCountsAndElements()
    {
        Annotation* a = Annot(1);
        DiskFile df = default;
        Module1.SaveAliasTexts((AliasTexts*)a, &df); Module1.SaveDimension((Dimension*)a, &df);
        Module1.SaveDuctSets((DuctSets*)a, &df); Module1.SaveItemNum((ItemNum*)a, &df);
        // Four saves append to one DiskFile, each writing a 76-byte record. Record r must start
        // with r + 1, hold a 1 at bytes 4 and 40, and hold the element values 1 and -1 as doubles
        // at bytes 16 and 52.
        Assert.Equal(4 * 76, df.bytes.count);
        for (int r = 0; r < 4; r++)
        {
            byte* b = df.bytes.items + r * 76;
            Assert.Equal(new[] { r + 1, 1, 1 }, new[] { *(int*)b, *(int*)(b + 4), *(int*)(b + 40) });
            Assert.True(*(double*)(b + 16) == 1 && *(double*)(b + 52) == -1);
        }
    }

    [Fact]
    public void AccessorsAddressTheElement()
    {
        byte* b = stackalloc byte[8];
        NativeList l = new NativeList { items = b, count = 3 };
        // Only addresses are compared, so index 2 may lie past the 8-byte buffer. Each address is
        // twice the element size: 4 for ints, 24 for Point3D and grips, 8 for WSize, 12 for lines.
        Assert.True((byte*)Module1.GetIntAt((IntPointerHolder*)&l, 2) == b + 8 && (byte*)Module1.GetPoint3DAt((Point3DHolder*)&l, 2) == b + 48);
        Assert.True((byte*)Module1.GetGripAt((GripArray*)&l, 2) == b + 48 && (byte*)Module1.GetWSizeAt((WSizeHolder*)&l, 2) == b + 16);
        Assert.True((byte*)Module1.GetLineAt((LineArrayHolder*)&l, 2) == b + 24);
        Assert.True((byte*)Module1.GetItemHolderTItems((ItemHolderT*)&l) == b && (byte*)Module1.GetIntPointer((IntPointerHolder2*)&l) == b);
    }

    [Fact]
    public void ResetKeepsBufferReleaseFreesIt()
    {
        EntityList e = default; ItemHolderA h = default; UniqueIdHolder u = default;
        Module1.ListAdd(&e, 8); Module1.ListAdd(&h, 8); Module1.ListAdd(&u, 8);
        byte* kept = e.list.items;
        // Reset sets count to 0 and keeps the buffer; Release and Destroy free it and set items to
        // null.
        Module1.ResetEntityList(&e); Module1.ResetItemHolderA(&h);
        Assert.True(e.list.count == 0 && e.list.items == kept && h.list.count == 0 && h.list.items != null);
        Module1.ReleaseEntityList(&e); Module1.DestroyUniqueIdHolder(&u);
        Assert.True(e.list.items == null && u.list.items == null);
    }

    [Fact]
    public void UpdateLineIndexInsertsMinusOnes()
    {
        LineIndexHolder h = default;
        foreach (int v in new[] { 10, 20, 30 }) *(int*)Module1.ListAdd(&h, sizeof(int)) = v;
        // Two -1 entries go in at index 1 of 10, 20, 30, and the return value is the new count, 5.
        Assert.Equal(5, Module1.UpdateLineIndex(&h, 1, 2));
        Assert.Equal(new[] { 10, -1, -1, 20, 30 }, Ints(h.list.items, 5));
    }

    [Fact]
    public void AddNodesLinksThem()
    {
        MapDesignObj* m = Design(P(0, 0), P(1, 0), P(2, 0));
        // Three points become nodes stored as x, y, z doubles, and consecutive nodes are joined by
        // lines: three nodes give two lines, the second holding indices 1 and 2.
        Assert.Equal(new[] { 0, 0, 0, 1, 0, 0, 2, 0, 0.0 }, Doubles(m->design.nodes.items, m->design.nodes.count * 3));
        Assert.Equal(2, m->design.lines.list.count);
        Assert.Equal(new[] { 1, 2 }, Ints(Module1.GetLineAt(&m->design.lines, 1), 2));
    }

    [Fact]
    public void InsertNodeWhenOpenForWrite()
    {
        MapDesignObj* m = Design(P(1, 1));
        LineNode n = new LineNode { position = P(2, 3) };
        // Each insert returns the new node count, 2 then 3, and a null node returns 0 and adds
        // nothing. The write must also set graphicsModified.
        Assert.True(Module1.InsertNode(m, &n, 0) == 2 && Module1.InsertNode(m, &n, 1) == 3 && Module1.InsertNode(m, null, 1) == 0);
        Assert.Equal(new[] { 1, 1, 0, 3, 4, 0, 2, 3, 0.0 }, Doubles(m->design.nodes.items, 9));
        Assert.Equal(1, m->wrapper.entity.graphicsModified);
        Module1.CloseObject((AcDbObject*)m);
        // Once the object is closed, an insert must throw and leave the three nodes in place.
        IntPtr mp = (IntPtr)m, np = (IntPtr)(&n);
        Assert.Throws<InvalidOperationException>(() => Module1.InsertNode((MapDesignObj*)mp, (LineNode*)np, 1));
        Assert.Equal(3, m->design.nodes.count);
    }

    [Fact]
    public void FindLinesAndNodesInsideTheFace()
    {
        MapDesignObj* m = Design(P(0.5, 0.5), P(0.25, 0.75, 5), P(2, 0.5));
        Face3D face = new Face3D { p0 = P(0, 0), p1 = P(1, 0), p2 = P(1, 1), p3 = P(0, 1) };
        Point3D view = P(0, 0, 1);
        IntPointerHolder nodes = default, lines = default, side = default;
        Assert.Equal(new[] { 2, 0, 1 }, new[] { Module1.FindNodesInFace(m, &face, &view, &nodes), *Module1.GetIntAt(&nodes, 0), *Module1.GetIntAt(&nodes, 1) });
        Assert.True(Module1.FindLinesInFace(m, &face, &view, &lines) == 1 && *Module1.GetIntAt(&lines, 0) == 0);
        // This face lies in the plane x = 0, spanning y 0 to 0.6 and z -1 to 6, viewed along +x.
        // Nodes 0 and 2 have y 0.5 and fall inside; node 1 has y 0.75 and falls outside.
        face = new Face3D { p0 = P(0, 0, -1), p1 = P(0, 0.6, -1), p2 = P(0, 0.6, 6), p3 = P(0, 0, 6) };
        view = P(1, 0, 0);
        Assert.Equal(new[] { 2, 0, 2 }, new[] { Module1.FindNodesInFace(m, &face, &view, &side), *Module1.GetIntAt(&side, 0), *Module1.GetIntAt(&side, 1) });
    }

    [Fact]
    public void ItemQueriesReadTheItem()
    {
        ConnDef start = new ConnDef { metal = 1 }, end = default;
        // isKindA is 2, but IsItemKindA must give 1, so a nonzero flag is reported as 1. The
        // nominal size comes from index 1 of the width and depth arrays: 30 and 40.
        ItemStruct item = new ItemStruct { isKindA = 2, isStraight = 1, isFlex = 1, startIndex = 5, endIndex = 6, startConnector = &start, endConnector = &end, measureA = 1.5, measureB = 2.5, cLineOffsetWidth = 0.1, cLineOffsetDepth = 0.2 };
        item.nomWidth[1] = 30; item.nomDepth[1] = 40;
        // The first node is left as ListAdd gave it and only the second is set; ExpandNodes must
        // copy both, with the second keeping z 6.
        Module1.ListAdd(&item.nodes, sizeof(Point3D));
        *(Point3D*)Module1.ListAdd(&item.nodes, sizeof(Point3D)) = P(4, 5, 6);
        MapsContainer* c = Container(&item);
        Assert.Equal(new[] { 0, 1, 0, 1, 1 }, new[] { Module1.IsCoupler(c), Module1.IsItemKindA(c), Module1.IsItemKindB(c), Module1.IsStraight(c, 0), Module1.IsFlex(&item, 0) });
        double w = 0, d = 0; int s = 0, e = 0;
        Module1.GetNominalSize(c, 1, &w, &d); Module1.GetEndIndices(c, &s, &e);
        Assert.Equal((30.0, 40.0, 5, 6), (w, d, s, e));
        Assert.True(Module1.GetConnectorDef(c, 0, 1) == &start && Module1.GetConnectorDef(c, 1, 0) == &end && Module1.GetConnectorDef(c, 1, 1) == null);
        Assert.Equal((1.5, 2.5), (Module1.GetItemMeasureA(c), Module1.GetItemMeasureB(c)));
        Assert.Equal((1, 0.1, 0.2), (Module1.ReadCLineOffsets(c, &w, &d), w, d));
        CadNodeExpansion x = default;
        Module1.ExpandNodes(&x, c);
        Assert.True(x.expansion.list.count == 2 && ((Point3D*)x.expansion.list.items)[1].z == 6);
        // With isCoupler set and isStraight cleared, IsStraight must give 0 for argument 0 but 1
        // for argument 1.
        item.isCoupler = 1; item.isStraight = 0;
        Assert.Equal(new[] { 1, 0, 1 }, new[] { Module1.IsCoupler(c), Module1.IsStraight(c, 0), Module1.IsStraight(c, 1) });
    }

    [Fact]
    public void ItemQueriesWithoutAnItem()
    {
        // Without an item, every query gives 0 or null. The size and index outputs keep 7 and 8,
        // ReadCLineOffsets gives 0 even for null, and ExpandNodes adds nothing.
        MapsContainer* c = Container(null);
        Assert.Equal(new int[5], new[] { Module1.IsCoupler(c), Module1.IsItemKindA(c), Module1.IsItemKindB(c), Module1.IsStraight(c, 1), Module1.IsFlex(null, 0) });
        Assert.True(Module1.GetConnectorDef(c, 0, 0) == null && Module1.GetItemMeasureA(c) == 0 && Module1.GetItemMeasureB(c) == 0);
        double w = 7, d = 8; int s = 7, e = 8;
        Module1.GetNominalSize(c, 0, &w, &d); Module1.GetEndIndices(c, &s, &e);
        Assert.Equal(0, Module1.ReadCLineOffsets(c, &w, &d) + Module1.ReadCLineOffsets(null, &w, &d));
        Assert.Equal((7.0, 8.0, 7, 8), (w, d, s, e));
        CadNodeExpansion x = default;
        Module1.ExpandNodes(&x, c); Module1.ExpandNodes(&x, null);
        Assert.Equal(0, x.expansion.list.count);
    }

    [Fact]
    public void DrawVictaulicLugDrawsTwoEdges()
    {
        VictaulicLug lug = default; AcGiCommonDraw draw = default;
        DuctEndInfo info = new DuctEndInfo { position = P(10, 20, 3), width = 4, depth = 2 };
        // The centre (10, 20, 3) with width 4 and depth 2 gives two two-point edges at x = 10 ∓ 2,
        // each running from y 19 to 21 at z 3.
        Assert.Equal(0, Module1.DrawVictaulicLug(&lug, &draw, &info));
        Assert.Equal(new[] { 2, 2 }, Ints(draw.polylineSizes.buffer, draw.polylineSizes.logicalLength));
        Assert.Equal(4, draw.vertices.logicalLength);
        Assert.Equal(new[] { 8, 19, 3, 8, 21, 3, 12, 19, 3, 12, 21, 3.0 }, Doubles(draw.vertices.buffer, 12));
    }

    [Fact]
    public void ConnectorTypeAndEmptyEndInfo()
    {
        EndData end = new EndData { connectorType = 7 };
        Assert.Equal((ConnectorType)7, Module1.GetConnectorType(&end));
        DuctEndInfo info = default;
        // Filling with 0xFF first shows that the default constructor writes zero to all 56 bytes
        // rather than leaving them as they were.
        new Span<byte>(&info, 56).Fill(0xFF);
        Module1.ConstructDuctEndInfoDefault(&info);
        Assert.Equal(new byte[56], new Span<byte>(&info, 56).ToArray());
    }

    [Fact]
    public void SetMapDatabaseSwitches()
    {
        MapDatabase* master = Module1.MasterDatabase(), custom = (MapDatabase*)Module1.AllocateObject(8);
        try
        {
            // Selecting custom makes it current and sets its customActive. Selecting the master
            // clears the master's flag, even one set by hand, and null falls back to the master.
            // The finally block reselects the master.
            Module1.SetMapDatabase(custom);
            Assert.True(Module1.Database() == custom && custom->customActive == 1);
            master->customActive = 1;
            Module1.SetMapDatabase(master);
            Assert.True(Module1.Database() == master && master->customActive == 0);
            Module1.SetMapDatabase(custom); Module1.SetMapDatabase(null);
            Assert.True(Module1.Database() == master);
        }
        finally { Module1.SetMapDatabase(master); }
    }

    [Fact]
    public void SetTextStyleFromARecordThatOpens()
    {
        AcDbObjectId id = Module1.FindRecord(Module1.CreateDatabase()->textStyleTable, "Standard");
        ((AcDbTextStyleTableRecord*)id.stub->obj)->xScale = 0.5;
        TextOrienter o = default; AcGiTextStyle style = default;
        // With the record's xScale 0.5 and height 2.5, the width factor is 0.5 and the character
        // width is 2.5 × 0.5 = 1.25. A null id returns false and leaves o as the first call set
        // it, and the record must end up closed.
        Assert.True(Module1.SetTextStyle(&o, &style, id, 2.5));
        Assert.False(Module1.SetTextStyle(&o, &style, default, 9));
        Assert.Equal((2.5, 0.5, 1.25), (o.height, o.widthFactor, o.charWidth));
        Assert.Equal(0, ((AcDbObject*)id.stub->obj)->openedFor);
    }

    [Fact]
    public void CheckHResultThrowsForFailures()
    {
        // A negative HRESULT throws a COMException carrying it; 1 is a success code and must not
        // throw.
        Assert.Equal(-5, Assert.Throws<COMException>(() => Module1.CheckHResult(-5)).HResult);
        Module1.CheckHResult(1);
    }

    [Fact]
    public void CopyVariantCopiesOrThrows()
    {
        _variant_t src = default, dst = default;
        src.variant.vt = 5; src.variant.llVal = 1234;
        Assert.True(Module1.CopyVariant(&dst, &src) == &dst && dst.variant.vt == 5 && dst.variant.llVal == 1234);
        src.variant.vt = 10;
        Assert.True(Module1.CopyVariant(&dst, &src) == &dst && dst.variant.vt == 10);
        src.variant.vt = 8;
        IntPtr s = (IntPtr)(&src), d = (IntPtr)(&dst);
        // vt 5 and 10 are among the types the VariantCopy above copies. vt 8 is not, so its
        // DISP_E_BADVARTYPE comes back as the HResult of a COMException.
        Assert.Equal(unchecked((int)0x80020008), Assert.Throws<COMException>(() => Module1.CopyVariant((_variant_t*)d, (_variant_t*)s)).HResult);
    }

    [Fact]
    public void ValueHelpersTiesNaNAndSwaps()
    {
        int l = 3, r = 3, big = 4;
        Assert.True(Module1.MaxIntPointer(&l, &r) == &l && Module1.MaxIntPointer(&l, &big) == &big);
        Assert.Equal(new[] { 4, 4, 7, 7 }, new[] { Module1.MinInt(4, 9), Module1.MinInt(9, 4), Module1.MaxInt(3, 7), Module1.MaxInt(7, 3) });
        // Min and Max return the first operand unless the second compares smaller or larger, and
        // any comparison with NaN is false: a NaN in second place loses, and a NaN in first place
        // is returned.
        Assert.Equal(new[] { 1, 1, 2, 2.0 }, new[] { Module1.MinDouble(2, 1), Module1.MinDouble(1, double.NaN), Module1.MaxDouble(1, 2), Module1.MaxDouble(2, double.NaN) });
        Assert.True(double.IsNaN(Module1.MinDouble(double.NaN, 1)) && double.IsNaN(Module1.MaxDouble(double.NaN, 1)));
        // -0.0 does not compare below zero, so AbsoluteValue keeps its sign bit.
        Assert.True(Module1.AbsoluteValue(-2) == 2 && double.IsNegative(Module1.AbsoluteValue(-0.0)));
        double d1 = 1, d2 = 2;
        DuctEndInfo e1 = default, e2 = default;
        DuctEndInfo* pe1 = &e1, pe2 = &e2;
        // The SpoolOutput pointers are just the doubles' addresses; the swap is checked on pointer
        // values only.
        SpoolOutput* s1 = (SpoolOutput*)&d1, s2 = (SpoolOutput*)&d2;
        Module1.SwapDoubles(&d1, &d2); Module1.SwapInts(&l, &big);
        Module1.SwapDuctEndInfos(&pe1, &pe2); Module1.SwapSpoolOutputs(&s1, &s2);
        Assert.True(d1 == 2 && d2 == 1 && l == 4 && big == 3 && pe1 == &e2 && pe2 == &e1 && s1 == (SpoolOutput*)&d2 && s2 == (SpoolOutput*)&d1);
        try
        {
            // SetFromStretchReactor returns the value it sets; the finally block puts the flag
            // back to 0.
            Assert.True(Module1.SetFromStretchReactor(1) == 1 && Module1.GetFromStretchReactor() == 1);
        }
        finally { Module1.SetFromStretchReactor(0); }
    }

    [Fact]
    public void AssignmentsCopyAndTextStylesShare()
    {
        AcCmEntityColor c = new AcCmEntityColor { value = 5 }, c1 = default, c2 = default;
        AcCmTransparency t = new AcCmTransparency { value = 7 }, t1 = default;
        LinearGroupInfo g = new LinearGroupInfo { group = 2, count = 3, length = 4.5 }, g1 = default;
        Assert.True(Module1.AssignColor(&c1, &c) == &c1 && Module1.InitColor(&c2, &c) == &c2 && Module1.AssignTransparency(&t1, &t) == &t1 && Module1.AssignLinearGroupInfo(&g1, &g) == &g1);
        Assert.Equal((5, 5, 7, g), (c1.value, c2.value, t1.value, g1));
        AcGiTextStyle source = default, target = default;
        AcGiTextStyleData* data = Module1.WritableTextStyle(&source);
        data->xScale = 0.5;
        // AssignTextStyle shares the source's data and raises its reference count to 2.
        // DestroyParameter on the target clears the target's pointer and drops the count to 1,
        // leaving the source's data and xScale intact.
        Assert.True(Module1.AssignTextStyle(&target, &source) == &target && target.parameter.shared.data == data && data->references == 2);
        Module1.DestroyParameter(&target.parameter);
        Assert.True(target.parameter.shared.data == null && source.parameter.shared.data == data && data->references == 1 && data->xScale == 0.5);
    }

    [Fact]
    public void DllMainReasonQueries()
    {
        uint saved = Module1.__native_dllmain_reason;
        try
        {
            // The letters are IsInDllMain, IsInProcessAttach, IsInProcessDetach and
            // IsSafeForManagedCode, in that order. uint.MaxValue, the starting value, means
            // outside DllMain. 1 and 0 are the Windows process attach and detach reasons. 2,
            // thread attach, counts as in DllMain but safe for managed code.
            foreach (var (reason, expected) in new[] { (uint.MaxValue, "FFFT"), (1u, "TTFF"), (0u, "TFTF"), (2u, "TFFT") })
            {
                Module1.__native_dllmain_reason = reason;
                Assert.Equal(expected, string.Concat(Array.ConvertAll(new[] { Module1.IsInDllMain(), Module1.IsInProcessAttach(), Module1.IsInProcessDetach(), Module1.IsSafeForManagedCode() }, b => b ? "T" : "F")));
            }
        }
        finally { Module1.__native_dllmain_reason = saved; }
    }

    [Fact]
    public void ModuleLoadedThenUnloaded()
    {
        var init = __enative_startup_state.__initialized;
        // The module initializer has already run, so the test expects the initialized startup
        // state and OnModuleUnload among the uninitializer's handlers.
        Assert.True(Module1.IsDefaultDomainInitialized() && !Module1.NeedsInitialization() && Module1.__native_startup_state == init);
        Assert.Contains(new EventHandler(Module1.OnModuleUnload), CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.Handlers);
        try
        {
            bool seen = false;
            Module1.exitCallbacks.Add(() => seen = Module1.perProcessInitialized);
            // With nativeStartupDone false, UninitializeModule must return 0, run the exit
            // callbacks while perProcessInitialized is still true, and keep the native state
            // initialized.
            Module1.nativeStartupDone = false;
            Assert.True(Module1.UninitializeModule(null) == 0 && seen && Module1.__native_startup_state == init);
            Module1.nativeStartupDone = true;
            // With nativeStartupDone true, teardown must also clear the flags and return the
            // startup state to uninitialized (0).
            Module1.UninitializeModule(null);
            Assert.True(!Module1.perProcessInitialized && !Module1.nativeInitialized && !Module1.nativeStartupDone && Module1.NeedsInitialization() && Module1.__native_startup_state == 0);
        }
        finally { Module1.InitializeDefaultAppDomainCore(); }
        // InitializeDefaultAppDomainCore runs its native part only from the uninitialized state
        // the teardown left, so the finally call restores both native flags and the initialized
        // state.
        Assert.True(!Module1.NeedsInitialization() && Module1.nativeStartupDone && Module1.nativeInitialized && Module1.__native_startup_state == init);
    }
}
