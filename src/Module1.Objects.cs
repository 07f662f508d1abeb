using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Scalar-deleting destructor pattern: always runs the teardown, and frees the memory only when
    /// bit 0 of flags is set. Returns the pointer either way so a caller doing array deletion can
    /// keep walking.
    /// </summary>
    internal static void* fow(MapsContainer* container, uint flags)
    {
        eyi(container);
        // Unlike the other deleting destructors here, this one also checks for null before
        // freeing, so a null container passed with bit 0 set is torn down but never freed.
        if (((uint)flags & 1) != 0 && container != null)
        {
            egm(container);
        }
        return container;
    }

    internal static void fpb(LineArrayHolder* holder)
    {
        fpa(holder);
    }

    internal static int* fpg(ItemHolderT* holder)
    {
        // Reads the first 8-byte field of the holder as the data pointer; the holder must be laid
        // out with its buffer pointer at offset zero.
        return (int*)*(long*)holder;
    }

    internal static void* fph(MapsCadInfo* info, uint flags)
    {
        eyd(info);
        if (((uint)flags & 1) != 0)
        {
            delete(info);
        }
        return info;
    }

    internal static void fpj(DoubleArrayHolder* holder)
    {
        fpi(holder);
    }

    internal static Acad.ErrorStatus fpl(AcDbDatabase* database, AcDbViewportTable** table, AcDb.OpenMode mode)
    {
        return gmw(database, table, mode);
    }

    internal static void** fpy(NativeArray* array, int index)
    {
        // Element address is base plus index times 8, so each slot is one pointer wide. There is
        // no bounds check; index must be within the array's logical length. Example: index 3 gives
        // base + 24.
        return (void**)((long)index * 8 + *(long*)array);
    }

    internal static AcDbHardPointerId* fqc(AcDbHardPointerId* pointerId, AcDbObjectId* objectId)
    {
        *(long*)pointerId = *(long*)objectId;
        return pointerId;
    }

    internal static AcDbHardPointerId* egh(AcDbHardPointerId* pointerId)
    {
        *(long*)pointerId = 0;
        return pointerId;
    }

    internal static void* fqg(Annotation* annotation, uint flags)
    {
        ebv(annotation);
        if (((uint)flags & 1) != 0)
        {
            delete(annotation);
        }
        return annotation;
    }

    internal static void fqi(NativeNode* node)
    {
        fqh(node, 0);
    }

    internal static void fqk(NativeNode* node)
    {
        fqj(node, 0);
    }

    internal static int fqm(MapsCadInfo* info)
    {
        // Fixed class identifier for this type; persisted data may depend on it, so it must stay
        // unique and must not change.
        return -1987766896;
    }

    internal static void fqq(ItemNum* itemNum, DiskFile* diskFile)
    {
        PrepareDiskFile(diskFile);
        // The disk file step runs before the base annotation write; changing the order changes the
        // stream layout.
        SaveAnnotation((Annotation*)itemNum, diskFile);
    }

    internal static int fqz(ItemNum* itemNum)
    {
        // Fixed class identifier, two above the one returned for the cad info type; keep these
        // values distinct.
        return -1987766894;
    }

    internal static void RegisterDesignObjClasses()
    {
        mapsWrapperClass = newAcRxClass("MapsWrapper", "AcDbEntity", &ggw);
        mapsContainerClass = newAcRxClass("MapsContainer", "MapsWrapper", &gha);
        mapsDbArchiveClass = newAcRxClass("MapsDbArchive", "AcDbObject", &ghe);
        mapDesignObjClass = newAcRxClass("MapDesignObj", "MapsWrapper", &ghi);
        calvezaMapWrapperClass = newAcRxClass("CALVEZAMapWrapper", "MapsWrapper", &ghm);
    }

    internal static Acad.ErrorStatus frn(MapDesignObj* mapObj, AcDbDwgFiler* filer)
    {
        return ftu((MapsWrapper*)mapObj, filer);
    }

    internal static Acad.ErrorStatus fro(MapDesignObj* mapObj, AcDbDxfFiler* filer)
    {
        return ftv((MapsWrapper*)mapObj, filer);
    }

    internal static Acad.ErrorStatus frp(MapDesignObj* mapObj, AcDbDxfFiler* filer)
    {
        return ftw((MapsWrapper*)mapObj, filer);
    }

    internal static void fru(MapDesignObj* mapObj, Point3DHolder* points)
    {
        // Every forwarding call below first resolves the inner design object and does nothing when
        // it is null.
        DesignObj* pDesObj = fre(mapObj);
        if (pDesObj != null)
        {
            hje(pDesObj, points, 0, 0);
        }
    }

    internal static int frv(MapDesignObj* mapObj, LineNode* newNode, int nodePosIsAbs)
    {
        // Returns 0 when there is no design object or no node, with nothing touched.
        int num = 0;
        DesignObj* pDesObj = fre(mapObj);
        if (pDesObj != null && newNode != null)
        {
            // The object is opened for write before the node is inserted, and the modified state
            // is recorded after, so the insert is part of the same change.
            AssertWriteEnabled((AcDbObject*)mapObj, 1, 1);
            num = hjd(pDesObj, newNode, nodePosIsAbs);
            hjc((AcDbEntity*)mapObj, 1);
        }
        return num;
    }

    internal static Acad.ErrorStatus fsb(MapDesignObj* mapsObj, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        return 0;
    }

    internal static Acad.ErrorStatus fsc(MapDesignObj* mapObj, AcDbEntity* ent, AcDb.Intersect intType, Point3dArray* points, int thisGsMarker, int otherGsMarker)
    {
        // Only the overload without a projection plane forwards to the base intersection; the
        // plane overload returns 0 with no points added.
        return hiz((AcDbEntity*)mapObj, ent, intType, points, thisGsMarker, otherGsMarker);
    }

    internal static Acad.ErrorStatus fsc(MapDesignObj* mapsObj, AcDbEntity* ent, AcDb.Intersect intType, AcGePlane* projPlane, Point3dArray* points, int thisGsMarker, int otherGsMarker)
    {
        return 0;
    }

    internal static void fse(MapDesignObj* mapObj, AcGiCommonDraw* mode, LineSection* line)
    {
    }

    internal static int fsi(MapDesignObj* mapObj, Face3D* face, Point3D* viewDir, IntPointerHolder* lineIndexes)
    {
        int num = 0;
        DesignObj* pDesObj = fre(mapObj);
        if (pDesObj != null)
        {
            num = hiw(pDesObj, face, viewDir, lineIndexes);
        }
        return num;
    }

    internal static int fsj(MapDesignObj* mapObj, Face3D* face, Point3D* viewDir, IntPointerHolder* nodeIndexes)
    {
        int num = 0;
        DesignObj* pDesObj = fre(mapObj);
        if (pDesObj != null)
        {
            num = hiv(pDesObj, face, viewDir, nodeIndexes);
        }
        return num;
    }

    internal static GripPoint3D* fss(GripArray* grips, int which)
    {
        return fsy(grips, which);
    }

    internal static void fsu(NativeStack* stack)
    {
        ftd(stack, 0);
    }

    internal static void fsx(GripArray* grips)
    {
        ftf(grips);
    }

    internal static MapDesignObj* fta(MapDesignObj* mapObj)
    {
        return mapObj;
    }

    internal static void fti(NativeStack* stack)
    {
        ftj(stack, 0);
    }

    internal static int ftk(MapsWrapper* wrapper)
    {
        return 0;
    }

    internal static void ftl(void* pointer)
    {
    }

    /// <summary>
    /// Returns the smaller of the two; on a tie the first is returned. Example: (4, 9) gives 4.
    /// </summary>
    internal static int ftn(int first, int second)
    {
        int result;
        if (first > second)
        {
            result = second;
        }
        else
        {
            result = first;
        }
        return result;
    }

    internal static uint fts(MapsWrapper* wrapper, AcGiDrawableTraits* traits)
    {
        return hmm((AcDbObject*)wrapper, traits);
    }

    internal static Acad.ErrorStatus ftv(MapsWrapper* wrapper, AcDbDxfFiler* filer)
    {
        // Marks the object as open for write before reading DXF, because reading replaces its
        // state.
        AssertWriteEnabled((AcDbObject*)wrapper, 1, 1);
        return hlx((AcDbEntity*)wrapper, filer);
    }

    internal static Acad.ErrorStatus ftw(MapsWrapper* wrapper, AcDbDxfFiler* filer)
    {
        // Asserts read access before writing DXF out; nothing is modified.
        AssertReadEnabled((AcDbObject*)wrapper);
        return hlw((AcDbEntity*)wrapper, filer);
    }

    internal static int ftz(MapsWrapper* wrapper, AcGiWorldDraw* mode)
    {
        return hlt((AcDbObject*)wrapper, mode);
    }

    internal static Acad.ErrorStatus fua(MapsWrapper* wrapper, AcDbExtents* extents)
    {
        return hls((AcDbEntity*)wrapper, extents);
    }

    internal static Acad.ErrorStatus fub(MapsWrapper* wrapper, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        return hlr((AcDbEntity*)wrapper, xform, ent);
    }

    internal static Acad.ErrorStatus fuc(MapsWrapper* wrapper, Point3dArray* gripPoints, IndexList* osnapModes, IndexList* geomIds)
    {
        return hlq((AcDbEntity*)wrapper, gripPoints, osnapModes, geomIds);
    }

    internal static Acad.ErrorStatus fud(MapsWrapper* wrapper, IndexList* indices, AcGeVector3d* offset)
    {
        return hlp((AcDbEntity*)wrapper, indices, offset);
    }

    internal static void fue(void* pointer)
    {
    }

    internal static void fuh(AcDbEntity* entity)
    {
        gtq((AcDbObject*)entity);
    }

    internal static void fuk(CALVEZAMapWrapper* wrapper)
    {
    }

    internal static void ful(CALVEZAMapWrapper* wrapper)
    {
    }

    internal static void fum(CALVEZAMapWrapper* wrapper)
    {
    }

    internal static void fur(CALVEZAMapWrapper* wrapper, AcGiViewportDraw* viewport)
    {
    }

    internal static Acad.ErrorStatus fus(CALVEZAMapWrapper* wrapper, AcDbDwgFiler* filer)
    {
        return ftt((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus fut(CALVEZAMapWrapper* wrapper, AcDbDwgFiler* filer)
    {
        return ftu((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus fuu(CALVEZAMapWrapper* wrapper, AcDbDxfFiler* filer)
    {
        return ftv((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus fuv(CALVEZAMapWrapper* wrapper, AcDbDxfFiler* filer)
    {
        return ftw((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus fva(CALVEZAMapWrapper* wrapper, Point3dArray* stretchPoints)
    {
        return 0;
    }

    internal static Acad.ErrorStatus fvb(CALVEZAMapWrapper* wrapper, IndexList* indices, AcGeVector3d* offset)
    {
        // The object is opened for write even though no grip is moved and success is returned, so
        // the object is still flagged as modified.
        AssertWriteEnabled((AcDbObject*)wrapper, 1, 1);
        return 0;
    }

    internal static Acad.ErrorStatus fvc(CALVEZAMapWrapper* wrapper, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        return 0;
    }

    internal static Acad.ErrorStatus fvd(CALVEZAMapWrapper* wrapper, AcDbExtents* extents)
    {
        return 0;
    }

    internal static LineSegment* fvg(NativeSegments* segments, int which)
    {
        return fvh(segments, which);
    }

    internal static CALVEZAMapWrapper* fvk(CALVEZAMapWrapper* wrapper)
    {
        return wrapper;
    }

    internal static void fvo(void* pointer)
    {
    }

    internal static void fwh(OvalConn* conn, AcGePoint3d* point1, AcGePoint3d* point2, Point3D* offset, int colour, AcDbObjectId layerId, AcDbObjectId lineTypeId)
    {
        DestroyPoint3D(offset);
    }

    internal static int fwl(OvalConn* conn, ItemStruct* item, AcGeVector3d* xAxis, AcGeVector3d* yAxis, int openEnd, EntityList* newEnts)
    {
        return 0;
    }

    internal static int fxj(FishPlateRectConn* conn, AcGiViewportDraw* viewport, Point3D* offset, int layerColour, AcDbObjectId lineTypeId, int reserved1, double reserved2, double reserved3, int plotting, int create2D, int drawFlange, AcDbObjectId layerId, int asHidden)
    {
        DestroyPoint3D(offset);
        return 0;
    }

    internal static int fxu(RectConn* conn, ItemStruct* item, AcGeVector3d* xAxis, AcGeVector3d* yAxis, int openEnd, EntityList* newEnts)
    {
        return 0;
    }

    internal static AcGePoint3d* fyq(TextGripData* gripData, AcGePoint3d* point)
    {
        CopyPoint(point, (AcGePoint3d*)gripData);
        return point;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fyx(ObjectIdArray* ids, AcDbObjectId* value, int start)
    {
        int num;
        // A result of -1 from the search means not found; any other index counts as present.
        if (fyy(ids, value, start) == -1)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fzq(TextOrienter* orienter, AcGiTextStyle* style, AcDbObjectId styleId, double height)
    {
        bool result = false;
        // The two follow-up steps run only after the style was set successfully; on failure the
        // orienter is left as it was and false is returned.
        if (fzf(orienter, style, styleId, height))
        {
            fzc(orienter);
            fzd(orienter);
            result = true;
        }
        return result;
    }

    internal static AcGePoint2d* fzu(Point2dArray* array, int index)
    {
        // Each 2D point is two doubles, 16 bytes, so the element address is base plus index times
        // 16. Example: index 2 gives base + 32.
        return (AcGePoint2d*)((long)index * 16 + *(long*)array);
    }

    internal static void fzy(AcGePoint2d* dest, ulong bufferLength, AcGePoint2d* source, ulong count, [MarshalAs(UnmanagedType.U1)] bool move, [MarshalAs(UnmanagedType.U1)] bool sameBuffer)
    {
        // A zero count copies nothing, so a null source with zero count never reaches the copy
        // routines.
        if (count != 0)
        {
            // Overlapping ranges within the same buffer need memmove_s; memcpy_s would give
            // undefined results there. Sizes are in elements times 16 bytes, and bufferLength
            // bounds the copy.
            if (sameBuffer)
            {
                memmove_s((void*)dest, bufferLength * 16, (void*)source, count * 16);
            }
            else
            {
                memcpy_s((void*)dest, bufferLength * 16, (void*)source, count * 16);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gac(Point2dArray* array, AcGePoint2d* buffer, ulong count)
    {
        if (buffer != null)
        {
            FreeMemory(buffer);
        }
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static std.exception_ptr* gad(std.exception_ptr* target, std.exception_ptr* source)
    {
        __ExceptionPtrCopy((void*)target, (void*)source);
        return target;
    }

    internal static void gah(std._Iterator_base12* iterator)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static std.lb* gai(std.lb* target, std.lb* source)
    {
        return target;
    }

    internal static AcDbObjectId* eao(AcDbObjectId* objectId, AcDbStub* stub)
    {
        *(long*)objectId = (long)stub;
        return objectId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static AcCmEntityColor* ftp(AcCmEntityColor* target, AcCmEntityColor* color)
    {
        *(int*)target = *(int*)color;
        return target;
    }

    internal static AcCmEntityColor* gak(AcCmEntityColor* target, AcCmEntityColor* color)
    {
        *(int*)target = *(int*)color;
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static AcCmTransparency* gal(AcCmTransparency* target, AcCmTransparency* other)
    {
        *(int*)target = *(int*)other;
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static LinearGroupInfo* gbh(LinearGroupInfo* target, LinearGroupInfo* other)
    {
        gbi(target, other);
        return target;
    }

    internal static void gbm(int hr)
    {
        // Only negative HRESULTs are failures; S_FALSE and other positive codes pass through
        // without throwing.
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static _variant_t* gbq(_variant_t* target, _variant_t* source)
    {
        VariantInit((tagVARIANT*)target);
        // The target is initialised first so that VariantCopy, which clears its destination, does
        // not act on garbage.
        int num = VariantCopy((tagVARIANT*)target, (tagVARIANT*)source);
        // A failed HRESULT turns into a thrown COM error, so callers never see a half-copied
        // variant returned normally.
        if (num < 0)
        {
            _com_issue_error(num);
        }
        return target;
    }

    internal static void* gcb(ulong size)
    {
        return null;
    }

    internal static void* gcb(ulong size, char* file, int line)
    {
        return null;
    }

    internal static void gcc(MapsWrapper* wrapper)
    {
        ftq(wrapper, 0);
    }

    internal static AcGiTextStyle* gcg(AcGiTextStyle* target, AcGiTextStyle* source)
    {
        hpk((AcGiParameter*)target, (AcGiParameter*)source);
        return target;
    }

    internal static void gci(AcGiParameter* parameter)
    {
        hpm((AcRxCopyOnWriteObject*)parameter);
    }

    internal static void* gck(CircConn* conn, uint flags)
    {
        DestroyConnBase((ConnBase*)conn);
        if (((uint)flags & 1) != 0)
        {
            delete(conn);
        }
        return conn;
    }

    internal static void* gcm(RectConn* conn, uint flags)
    {
        DestroyConnBase((ConnBase*)conn);
        if (((uint)flags & 1) != 0)
        {
            delete(conn);
        }
        return conn;
    }

    internal static void* gco(OvalConn* conn, uint flags)
    {
        DestroyConnBase((ConnBase*)conn);
        if (((uint)flags & 1) != 0)
        {
            delete(conn);
        }
        return conn;
    }

    internal static Storable* gcp()
    {
        // Factory pattern shared by the creators below: allocate a fixed size, then construct in
        // place. The flag records that construction finished; if the constructor throws, the
        // finally block frees the raw memory so it does not leak. A null allocation yields null
        // rather than a constructed object.
        AnnotAlignType* ptr = (AnnotAlignType*)@new(32UL);
        bool flag = false;
        AnnotAlignType* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = egw(ptr, 0);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void gcq(AnnotAlignType* alignType)
    {
        egw(alignType, 0);
    }

    internal static Storable* gcs()
    {
        AnnotationViewType* ptr = (AnnotationViewType*)@new(64UL);
        bool flag = false;
        AnnotationViewType* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = egx(ptr, 0);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void gct(AnnotationViewType* viewType)
    {
        egx(viewType, 0);
    }

    internal static Storable* gcv()
    {
        AnnotMod* ptr = (AnnotMod*)@new(112UL);
        bool flag = false;
        AnnotMod* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = egy(ptr, 0);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void gcw(AnnotMod* annotMod)
    {
        egy(annotMod, 0);
    }

    internal static void* gcx(AnnotMod* annotMod, uint flags)
    {
        eho(annotMod);
        if (((uint)flags & 1) != 0)
        {
            delete(annotMod);
        }
        return annotMod;
    }

    internal static Storable* gcy()
    {
        Annotation* ptr = (Annotation*)@new(984UL);
        bool flag = false;
        Annotation* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructAnnotation(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static Storable* gda()
    {
        ItemNum* ptr = (ItemNum*)@new(1344UL);
        bool flag = false;
        ItemNum* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = fqn(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gdc(ItemNum* itemNum, uint flags)
    {
        fqo(itemNum);
        if (((uint)flags & 1) != 0)
        {
            delete(itemNum);
        }
        return itemNum;
    }

    internal static Storable* gdd()
    {
        Elevations* ptr = (Elevations*)@new(1136UL);
        bool flag = false;
        Elevations* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = etv(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gdf(Elevations* elevations, uint flags)
    {
        etw(elevations);
        if (((uint)flags & 1) != 0)
        {
            delete(elevations);
        }
        return elevations;
    }

    internal static ConnDetail* gdg(ConnDetail* target, ConnDetail* source)
    {
        return target;
    }

    internal static void gdj(DuctEndInfo* endInfo)
    {
        erc(endInfo, 0L, 0u, 0);
    }

    internal static Storable* gdk()
    {
        AliasTexts* ptr = (AliasTexts*)@new(984UL);
        bool flag = false;
        AliasTexts* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructAliasTexts(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static AliasTexts* gdl(AliasTexts* target, AliasTexts* source)
    {
        CopyAnnotationData((Annotation*)source, (Annotation*)target);
        return target;
    }

    internal static void* gdm(AliasTexts* aliasTexts, uint flags)
    {
        eax(aliasTexts);
        if (((uint)flags & 1) != 0)
        {
            delete(aliasTexts);
        }
        return aliasTexts;
    }

    internal static Storable* gdn()
    {
        DuctSets* ptr = (DuctSets*)@new(1176UL);
        bool flag = false;
        DuctSets* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = esl(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gdp(DuctSets* ductSets, uint flags)
    {
        eso(ductSets);
        if (((uint)flags & 1) != 0)
        {
            delete(ductSets);
        }
        return ductSets;
    }

    internal static Storable* gdr()
    {
        Dimension* ptr = (Dimension*)@new(1088UL);
        bool flag = false;
        Dimension* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = epx(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gdt(Dimension* dimension, uint flags)
    {
        epy(dimension);
        if (((uint)flags & 1) != 0)
        {
            delete(dimension);
        }
        return dimension;
    }

    internal static Storable* gdu()
    {
        CustomObjText* ptr = (CustomObjText*)@new(1064UL);
        bool flag = false;
        CustomObjText* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructCustomObjText(ptr, 0);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void gdw(CustomObjText* text)
    {
        ConstructCustomObjText(text, 0);
    }

    internal static void* gdx(CustomObjText* text, uint flags)
    {
        enq(text);
        if (((uint)flags & 1) != 0)
        {
            delete(text);
        }
        return text;
    }

    internal static Storable* gdy()
    {
        DuctSizes* ptr = (DuctSizes*)@new(1056UL);
        bool flag = false;
        DuctSizes* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = esv(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gea(DuctSizes* ductSizes, uint flags)
    {
        esw(ductSizes);
        if (((uint)flags & 1) != 0)
        {
            delete(ductSizes);
        }
        return ductSizes;
    }

    internal static AcDbDimension* ged(AcDbDimData* dimData)
    {
        return (AcDbDimension*)*(long*)dimData;
    }

    internal static AcGePoint3d* gej(AcDbGripData* gripData)
    {
        return (AcGePoint3d*)gripData;
    }

    internal static Storable* gfa()
    {
        MapsCadInfo* ptr = (MapsCadInfo*)@new(232UL);
        bool flag = false;
        MapsCadInfo* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructMapsCadInfo(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gfb(ulong size)
    {
        return null;
    }

    internal static void* gfb(ulong size, char* file, int line)
    {
        return null;
    }

    internal static void gfc(MapsContainer* container)
    {
        eyh(container, 0);
    }

    internal static void* gff(ulong size)
    {
        return null;
    }

    internal static void* gff(ulong size, char* file, int line)
    {
        return null;
    }

    internal static void* gfh(ulong size)
    {
        return null;
    }

    internal static void* gfh(ulong size, char* file, int line)
    {
        return null;
    }

    internal static void* gfi(ulong size)
    {
        return null;
    }

    internal static void* gfi(ulong size, char* file, int line)
    {
        return null;
    }

    internal static void gfj(MapsDbArchive* archive)
    {
        eoj(archive, 0);
    }

    internal static Storable* gfk()
    {
        MapsXtraInfo* ptr = (MapsXtraInfo*)@new(56UL);
        bool flag = false;
        MapsXtraInfo* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = eog(ptr);
                flag = true;
            }
            else
            {
                ptr2 = null;
                flag = true;
            }
        }
        finally
        {
            if (!flag)
            {
                delete(ptr);
            }
        }
        return (Storable*)ptr2;
    }

    internal static void* gfm(MapsXtraInfo* extraInfo, uint flags)
    {
        eoh(extraInfo);
        if (((uint)flags & 1) != 0)
        {
            delete(extraInfo);
        }
        return extraInfo;
    }

    internal static void gfw(NativeMap* map)
    {
        ggj(map, 0);
    }

    internal static void gfz(NativeMap* map)
    {
        ggi(map, 0);
    }

    internal static void ggb(NativeTag* tag)
    {
        ggl(tag);
    }

    internal static void* ggt(NativeArray* array, uint flags)
    {
        gho(array);
        if (((uint)flags & 1) != 0)
        {
            delete(array);
        }
        return array;
    }

    internal static AcRxObject* ggw()
    {
        // Same allocate-then-construct pattern, but unwinding goes through the runtime's delete
        // helper with the operator-delete thunk, so a constructor throw releases memory the way
        // the allocator expects.
        void* ptr = gnz(168ul);
        MapsWrapper* result = null;
        MapsWrapper* ptr2 = (MapsWrapper*)ptr;
        bool flag = false;
        try
        {
            result = (MapsWrapper*)ftq((MapsWrapper*)ptr, 0L);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&egm), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* gha()
    {
        void* ptr = gnz(952ul);
        MapsContainer* result = null;
        MapsContainer* ptr2 = (MapsContainer*)ptr;
        bool flag = false;
        try
        {
            result = (MapsContainer*)eyh((MapsContainer*)ptr, 0L);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&egm), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* ghe()
    {
        void* ptr = gnz(104ul);
        MapsDbArchive* result = null;
        MapsDbArchive* ptr2 = (MapsDbArchive*)ptr;
        bool flag = false;
        try
        {
            result = (MapsDbArchive*)eoj((MapsDbArchive*)ptr, 0L);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&egm), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* ghi()
    {
        void* ptr = gnz(1280ul);
        MapDesignObj* result = null;
        MapDesignObj* ptr2 = (MapDesignObj*)ptr;
        bool flag = false;
        try
        {
            result = (MapDesignObj*)frb((MapDesignObj*)ptr);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&egm), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* ghm()
    {
        void* ptr = gnz(1592ul);
        CALVEZAMapWrapper* result = null;
        CALVEZAMapWrapper* ptr2 = (CALVEZAMapWrapper*)ptr;
        bool flag = false;
        try
        {
            result = fui((CALVEZAMapWrapper*)ptr);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&egm), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static int IsFlex(ItemStruct* item, int checkcLine)
    {
        // A null item counts as not flex (0) without calling through.
        int result = 0;
        if (item != null)
        {
            result = hhl(item, checkcLine);
        }
        return result;
    }

    internal static Acad.ErrorStatus ghz(AcDbViewportTable** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        // The open goes through the generic object-open call with the viewport table's class
        // descriptor; openErased controls whether erased tables can be opened.
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, hpo());
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gia()
    {
        int num;
        // All-ones means the native DllMain reason was never set, so the module was not entered
        // through the native loader.
        if (__native_dllmain_reason == uint.MaxValue)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gib()
    {
        int num;
        // Reason 1 is process attach.
        if (__native_dllmain_reason == 1)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gic()
    {
        int num;
        // Reason 0 is process detach.
        if (__native_dllmain_reason == 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gid()
    {
        int num;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            num = 0;
        }
        else
        {
            num = 1;
        }
        // When no reason was recorded this returns true; otherwise true only for reasons other
        // than attach and detach, such as thread notifications.
        if ((byte)num == 0)
        {
            return true;
        }
        int num2;
        if ((__native_dllmain_reason != 1) && (__native_dllmain_reason != 0))
        {
            num2 = 1;
        }
        else
        {
            num2 = 0;
        }
        return (byte)num2 != 0;
    }

    internal static void gie(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void gif(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void gif(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    internal static void gig(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe int gik(void* pmcookie)
    {
        // Keeps the call from being reduced to a no-op while still reporting success.
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gin()
    {
        int num;
        // The && binds tighter than ||, so the startup-state check applies only to the second
        // branch; the first branch alone is enough to return true.
        if ((gil() && !dwg) || (gim() && !dwj) && (int)__native_startup_state == 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return (byte)num != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool gio()
    {
        return dwi;
    }

    internal static void giq()
    {
        dwe = 0;
    }

    internal static void gir()
    {
        dwc = 0;
    }

    internal static void gis()
    {
        dvt = false;
    }

    internal static void git()
    {
        dvr = (CrtImplementationDetails.Progress.State)0;
    }

    internal static void giu()
    {
        dvz = (CrtImplementationDetails.Progress.State)0;
    }

    internal static void giv()
    {
        dwh = (CrtImplementationDetails.Progress.State)0;
    }

    internal static void giw()
    {
        dvw = (CrtImplementationDetails.Progress.State)0;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void giy(CrtImplementationDetails.LanguageSupport* support)
    {
        // The message passed in is what a load failure reports for this stage, so each stage names
        // its own step.
        gjo((NativeLoadState*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        gip();
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void gjc(CrtImplementationDetails.LanguageSupport* support)
    {
        gjo((NativeLoadState*)support, "The C++ module failed to load during registration for the unload events.\n");
        // The handler is registered for unload so native teardown runs when the domain goes away.
        gig(gjh);
    }

    [System.Security.SecurityCritical]
    internal static void gje()
    {
        _app_exit_callback();
    }

    [System.Security.SecurityCritical]
    internal static unsafe int gjf(void* pmcookie)
    {
        // The exit callbacks run before the flags are cleared, so teardown code still sees the
        // module as initialised.
        _exit_callback();
        dwg = false;
        // C runtime cleanup and the startup state reset happen only when this module did the
        // native startup; otherwise shared runtime state is left alone.
        if (dws)
        {
            _cexit();
            __native_startup_state = (__enative_startup_state)0;
            dws = false;
        }
        dwj = false;
        return 0;
    }
}
