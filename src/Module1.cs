/*
 * Collects native-interop helpers over raw pointers for a CAD add-on built on ObjectARX. The
 * helpers cover typed open wrappers that pass a class descriptor to acdbOpenObject, and clone
 * routines that allocate a fixed-size block, construct into it and then copy the source across.
 * Destroy-then-maybe-free routines key on bit 0 of a flags word, and byte-sized copy and free
 * helpers serve typed buffers. Indexers read a base pointer from a holder's first field, and item
 * queries go through GetItemStruct(a, 1) and tolerate a null result. Many override-style members
 * return a fixed value such as 0, eOk or a per-type id constant.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Treats the airturns object as an EntityHandle and runs that destructor, so the cast relies
    /// on an EntityHandle sitting at the start of CadAirturns. DeleteCadAirturns calls this before
    /// any free.
    /// </summary>
    internal static unsafe void DestroyCadAirturns(CadAirturns* a)
    {
        DestroyEntityHandle((EntityHandle*)a);
    }

    /// <summary>
    /// An object id occupies eight bytes, and zeroing them gives the null id that IsObjectIdNull
    /// tests for. Returns the same pointer so the call can be chained.
    /// </summary>
    internal static unsafe AcDbObjectId* InitObjectId(AcDbObjectId* a)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe void ClearEntityHandle(EntityHandle* a)
    {
        ClearEntityHandleCore(a, 0);
    }

    internal static unsafe void DestroyEntityHandle(EntityHandle* a)
    {
        DestroyEntityHandleCore(a, 0);
    }

    /// <summary>
    /// PrepareDiskFile runs on df before SaveAnnotation writes the AliasTexts through its
    /// Annotation base. SaveDimension and SaveDuctSets follow the same two-step order.
    /// </summary>
    internal static unsafe void SaveAliasTexts(AliasTexts* a, DiskFile* df)
    {
        PrepareDiskFile(df);
        SaveAnnotation((Annotation*)a, df);
    }

    internal static unsafe Annotation* CloneAliasTexts(AliasTexts* a)
    {
        AliasTexts* copy;
        AliasTexts* memory = (AliasTexts*)@new(984ul);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                copy = ConstructAliasTexts(memory);
            }
            else
            {
                copy = null;
            }
            // Set only after the constructor has returned, so the finally below frees memory only
            // on an exception path. A null allocation also counts as constructed, leaving copy
            // null.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                // Frees the raw block when the constructor threw, so a failed clone does not keep
                // the allocation.
                delete(memory);
            }
        }
        // Source is the first argument and destination the second, the reverse of the
        // AssignMapsCadInfo call in CloneMapsCadInfo.
        CopyAnnotationData((Annotation*)a, (Annotation*)copy);
        return (Annotation*)copy;
    }

    /// <summary>
    /// Releases a point array's buffer through FreeMemory and skips a null pointer. Neither a nor
    /// nCount is read, and every path returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreePoint3dArrayBuffer(Point3dArray* a, AcGePoint3d* pBuf, ulong nCount)
    {
        if (pBuf != null)
        {
            FreeMemory(pBuf);
        }
        return true;
    }

    /// <summary>
    /// Same shape as FreePoint3dArrayBuffer, here for an object id buffer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreeObjectIdArrayBuffer(ObjectIdArray* a, AcDbObjectId* pBuf, ulong nCount)
    {
        if (pBuf != null)
        {
            FreeMemory(pBuf);
        }
        return true;
    }

    /// <summary>
    /// Copies nCount eight-byte object ids into pDest. Its capacity nBufLen is also counted in
    /// elements and turned into bytes. With nBufLen 4 and nCount 3, the call gets a 32-byte
    /// destination and copies 24 bytes. memmove_s is chosen when bSameBuffer says the ranges may
    /// overlap, otherwise memcpy_s, and bMove does not change the path. A zero nCount copies
    /// nothing.
    /// </summary>
    internal static unsafe void CopyObjectIds(AcDbObjectId* pDest, ulong nBufLen, AcDbObjectId* pSource, ulong nCount, [MarshalAs(UnmanagedType.U1)] bool bMove, [MarshalAs(UnmanagedType.U1)] bool bSameBuffer)
    {
        if (nCount > 0)
        {
            if (bSameBuffer)
            {
                memmove_s(pDest, nBufLen * 8, pSource, nCount * 8);
            }
            else
            {
                memcpy_s(pDest, nBufLen * 8, pSource, nCount * 8);
            }
        }
    }

    /// <summary>
    /// Returns the pointer to the larger int, not its value. On a tie the left pointer wins: with
    /// *_Left 5 and *_Right 5 it returns _Left.
    /// </summary>
    internal static unsafe int* MaxIntPointer(int* _Left, int* _Right)
    {
        int* larger;
        if (*_Left >= *_Right)
        {
            larger = _Left;
        }
        else
        {
            larger = _Right;
        }
        return larger;
    }

    /// <summary>
    /// True only when all eight bytes of the id are zero, which is the state InitObjectId writes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsObjectIdNull(AcDbObjectId* a)
    {
        return *(long*)a == 0L;
    }

    /// <summary>
    /// Copies the eight-byte id value, so both ids then refer to the same stub and no new stub is
    /// made.
    /// </summary>
    internal static unsafe AcDbObjectId* AssignObjectId(AcDbObjectId* a, AcDbObjectId* other)
    {
        *(long*)a = *(long*)other;
        return a;
    }

    /// <summary>
    /// The id's eight bytes are read as the AcDbStub pointer, the same field the null test and the
    /// equality helpers read.
    /// </summary>
    internal static unsafe AcDbStub* GetObjectIdStub(AcDbObjectId* a)
    {
        return *(AcDbStub**)a;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ObjectIdsEqual(AcDbObjectId* a, AcDbObjectId* other)
    {
        AcDbStub* otherStub = *(AcDbStub**)other;
        return c5ObjIdIsEqualTo(*(AcDbStub**)a, otherStub);
    }

    /// <summary>
    /// Returns a fixed type id for AliasTexts without reading a. The value differs from every other
    /// type id returned in this class.
    /// </summary>
    internal static unsafe int GetAliasTextsTypeId(AliasTexts* a)
    {
        return -1987766893;
    }

    /// <summary>
    /// Same allocate-construct-copy pattern as CloneAliasTexts, with a plain Annotation constructed
    /// in the 984-byte block.
    /// </summary>
    internal static unsafe Annotation* CloneAnnotation(Annotation* a)
    {
        Annotation* copy;
        Annotation* memory = (Annotation*)@new(984ul);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                copy = ConstructAnnotation(memory);
            }
            else
            {
                copy = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory);
            }
        }
        CopyAnnotationData(a, copy);
        return copy;
    }

    /// <summary>
    /// Adds nothing to Ids and returns 0.
    /// </summary>
    internal static unsafe int CollectAnnotationIds(Annotation* a, ObjectIdArray* Ids)
    {
        return 0;
    }

    /// <summary>
    /// Turns the three-way result of ComparePositions into 1 when it is 0, and into 0 for any other
    /// value. DirectionsEqual does the same with CompareDirections.
    /// </summary>
    internal static unsafe int PositionsEqual(Annotation.PositionInViewport* a, Annotation.PositionInViewport* other)
    {
        return ComparePositions(a, other) == 0 ? 1 : 0;
    }

    internal static unsafe int DirectionsEqual(Annotation.DirectionInViewport* a, Annotation.DirectionInViewport* other)
    {
        return CompareDirections(a, other) == 0 ? 1 : 0;
    }

    /// <summary>
    /// The holder getters here and below pass the index unchanged to their core routines, with no
    /// range check at this level.
    /// </summary>
    internal static unsafe UniqueId* GetUniqueIdAt(UniqueIdHolder* a, int which)
    {
        return GetUniqueIdAtCore(a, which);
    }

    internal static unsafe AnnotMod* GetAnnotModAt(AnnotModHolder* a, int which)
    {
        return GetAnnotModAtCore(a, which);
    }

    internal static unsafe Annotation.PositionInViewport* GetPositionAt(PositionHolder* a, int which)
    {
        return GetPositionAtCore(a, which);
    }

    internal static unsafe Annotation.DirectionInViewport* GetDirectionAt(DirectionHolder* a, int which)
    {
        return GetDirectionAtCore(a, which);
    }

    /// <summary>
    /// Passes the block table record class descriptor to acdbOpenObject, so the opened object is
    /// checked against that class before *pObj is filled. The other Open helpers differ only in the
    /// descriptor they pass.
    /// </summary>
    internal static unsafe Acad.ErrorStatus OpenBlockTableRecord(AcDbBlockTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, BlockTableRecordClass());
    }

    /// <summary>
    /// Negates only strictly negative input, so -0.0 and NaN come back unchanged.
    /// AbsoluteValue(-2.5) gives 2.5, and AbsoluteValue(-0.0) gives -0.0.
    /// </summary>
    internal static double AbsoluteValue(double val)
    {
        double result;
        if (val < 0)
        {
            result = -val;
        }
        else
        {
            result = val;
        }
        return result;
    }

    /// <summary>
    /// Exchanges the two doubles through a temporary. Passing the same pointer twice leaves the
    /// value as it was.
    /// </summary>
    internal static unsafe void SwapDoubles(double* Swap1, double* Swap2)
    {
        double temp = *Swap1;
        *Swap1 = *Swap2;
        *Swap2 = temp;
    }

    internal static unsafe Acad.ErrorStatus OpenViewport(AcDbViewport** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, ViewportClass());
    }

    internal static unsafe Acad.ErrorStatus OpenViewportTableRecord(AcDbViewportTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, ViewportTableRecordClass());
    }

    /// <summary>
    /// Reads the array's first field as its data pointer and adds index in whole AcGePoint3d steps.
    /// The index is not bounds-checked.
    /// </summary>
    internal static unsafe AcGePoint3d* GetPointAt(Point3dArray* a, int index)
    {
        return *(AcGePoint3d**)a + index;
    }

    /// <summary>
    /// Works like CopyObjectIds, but each element is 24 bytes, three doubles. With nBufLen 2 and
    /// nCount 2, the destination is 48 bytes and 48 bytes are copied.
    /// </summary>
    internal static unsafe void CopyPoints(AcGePoint3d* pDest, ulong nBufLen, AcGePoint3d* pSource, ulong nCount, [MarshalAs(UnmanagedType.U1)] bool bMove, [MarshalAs(UnmanagedType.U1)] bool bSameBuffer)
    {
        if (nCount > 0)
        {
            if (bSameBuffer)
            {
                memmove_s(pDest, nBufLen * 24, pSource, nCount * 24);
            }
            else
            {
                memcpy_s(pDest, nBufLen * 24, pSource, nCount * 24);
            }
        }
    }

    /// <summary>
    /// Copies eight-byte pointer slots without touching what they point to, so ownership of the
    /// pointees does not move.
    /// </summary>
    internal static unsafe void CopyPointers(void** pDest, ulong nBufLen, void** pSource, ulong nCount, [MarshalAs(UnmanagedType.U1)] bool bMove, [MarshalAs(UnmanagedType.U1)] bool bSameBuffer)
    {
        if (nCount > 0)
        {
            if (bSameBuffer)
            {
                memmove_s(pDest, nBufLen * 8, pSource, nCount * 8);
            }
            else
            {
                memcpy_s(pDest, nBufLen * 8, pSource, nCount * 8);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreePointerArrayBuffer(NativeArray* a, void** pBuf, ulong nCount)
    {
        if (pBuf != null)
        {
            FreeMemory(pBuf);
        }
        return true;
    }

    /// <summary>
    /// Copies the AcGePoint3d stored at the start of the extents into b. Returns b so the call can
    /// sit inside an expression.
    /// </summary>
    internal static unsafe AcGePoint3d* GetMinPoint(AcDbExtents* a, AcGePoint3d* b)
    {
        CopyPoint(b, (AcGePoint3d*)a);
        return b;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ObjectIdsDiffer(AcDbObjectId* a, AcDbObjectId* other)
    {
        AcDbStub* otherStub = *(AcDbStub**)other;
        return !c5ObjIdIsEqualTo(*(AcDbStub**)a, otherStub);
    }

    /// <summary>
    /// Skips null, so FreeNative is only reached with a real pointer. ReleaseNative behaves the
    /// same way.
    /// </summary>
    internal static unsafe void FreeIfNotNull(void* p)
    {
        if (p != null)
        {
            FreeNative(p);
        }
    }

    /// <summary>
    /// Forwards size unchanged to AllocateNativeCore.
    /// </summary>
    internal static unsafe void* AllocateNative(ulong size)
    {
        return AllocateNativeCore(size);
    }

    /// <summary>
    /// Reinterprets the handle's storage as a 64-bit integer, so writes through the result change
    /// the handle itself.
    /// </summary>
    internal static unsafe ulong* HandleAsUInt64(AcDbHandle* a)
    {
        return (ulong*)a;
    }

    /// <summary>
    /// Stores the full 64-bit value into the handle's storage.
    /// </summary>
    internal static unsafe AcDbHandle* AssignHandle(AcDbHandle* a, ulong value)
    {
        *(long*)a = (long)value;
        return a;
    }

    /// <summary>
    /// Returns a without writing to it, so the handle keeps whatever bytes it already held.
    /// </summary>
    internal static unsafe AcDbHandle* InitHandle(AcDbHandle* a)
    {
        return a;
    }

    internal static unsafe void DestroyDirectionHolder(DirectionHolder* a)
    {
        DestroyDirectionHolderCore(a);
    }

    internal static unsafe void DestroyPositionHolder(PositionHolder* a)
    {
        DestroyPositionHolderCore(a);
    }

    internal static unsafe void DestroyUniqueIdHolder(UniqueIdHolder* a)
    {
        DestroyUniqueIdHolderCore(a);
    }

    /// <summary>
    /// Fixed type id for AnnotMod. AnnotAlignType and AnnotationViewType return the two
    /// neighbouring constants.
    /// </summary>
    internal static unsafe int GetAnnotModTypeId(AnnotMod* a)
    {
        return 29110403;
    }

    internal static unsafe int GetAnnotAlignTypeTypeId(AnnotAlignType* a)
    {
        return 29110401;
    }

    internal static unsafe int GetAnnotationViewTypeTypeId(AnnotationViewType* a)
    {
        return 29110402;
    }

    internal static unsafe void DestroyAnnotModHolder(AnnotModHolder* a)
    {
        DestroyAnnotModHolderCore(a);
    }

    internal static unsafe int GetAnnotationTypeId(Annotation* a)
    {
        return -1987766895;
    }

    /// <summary>
    /// Draws nothing and returns 0 without reading any argument.
    /// </summary>
    internal static unsafe int DrawAnnotation(Annotation* a, AcGiViewportDraw* pV, AcGeVector3d* UpVec, int clipFront, double front, double back, ItemStruct* pItemStruct, DuctEndInfo* atEnd, AcDbDatabase* db)
    {
        return 0;
    }

    /// <summary>
    /// Returns at once and leaves the annotation as it was.
    /// </summary>
    internal static unsafe void UpdateAnnotation(Annotation* a)
    {
        return;
    }

    /// <summary>
    /// Makes no attachment, and neither item nor atEnd is read.
    /// </summary>
    internal static unsafe void AttachAnnotation(Annotation* a, MapsContainer* item, int atEnd)
    {
        return;
    }

    /// <summary>
    /// Returns 0 without drawing through pW.
    /// </summary>
    internal static unsafe int DrawAttacher(AttacherObj* a, AcGiWorldDraw* pW)
    {
        return 0;
    }

    internal static unsafe Point3DHolder* GetPoint3DHolderAt(BuListHolder* a, int which)
    {
        return GetPoint3DHolderAtCore(a, which);
    }

    internal static unsafe void DestroyBuListHolder(BuListHolder* a)
    {
        DestroyBuListHolderCore(a);
    }

    internal static unsafe void DestroyPoint3DHolder(Point3DHolder* a)
    {
        DestroyPoint3DHolderCore(a);
    }

    internal static unsafe Point3D* GetPoint3DAt(Point3DHolder* a, int which)
    {
        return GetPoint3DAtCore(a, which);
    }

    /// <summary>
    /// Skips a null container. Otherwise it passes the object as an ExpansionHolder to
    /// ExpandNodesCore with the fixed arguments -1 and 0.
    /// </summary>
    internal static unsafe void ExpandNodes(CadNodeExpansion* a, MapsContainer* pMapsContainer)
    {
        if (pMapsContainer != null)
        {
            ExpandNodesCore((ExpansionHolder*)a, pMapsContainer, -1, 0L);
        }
    }

    internal static unsafe int* GetIntAt(IntPointerHolder* a, int which)
    {
        return GetIntAtCore(a, which);
    }

    internal static unsafe void ResetExpansion(ExpansionHolder* a)
    {
        ResetExpansionCore(a, 0);
    }

    internal static unsafe void ReleaseExpansion(ExpansionHolder* a)
    {
        ReleaseExpansionCore(a, 0);
    }

    internal static unsafe void DestroyIntPointerHolder(IntPointerHolder* a)
    {
        DestroyIntPointerHolderCore(a);
    }

    /// <summary>
    /// Computes the same address as GetPointAt.
    /// </summary>
    internal static unsafe AcGePoint3d* GetPointAtIndex(Point3dArray* a, int index)
    {
        return *(AcGePoint3d**)a + index;
    }

    /// <summary>
    /// Returns b only when a &lt; b, so ties and a NaN in a both return a. MaxDouble(3, 3) returns
    /// a, MaxDouble(NaN, 1) returns NaN, and MaxDouble(1, NaN) returns 1.
    /// </summary>
    internal static double MaxDouble(double a, double b)
    {
        double result;
        if (a < b)
        {
            result = b;
        }
        else
        {
            result = a;
        }
        return result;
    }

    /// <summary>
    /// Mirrors MaxDouble: b is returned only when a &gt; b. MinDouble(2, NaN) gives 2, and
    /// MinDouble(NaN, 2) gives NaN.
    /// </summary>
    internal static double MinDouble(double a, double b)
    {
        double result;
        if (a > b)
        {
            result = b;
        }
        else
        {
            result = a;
        }
        return result;
    }

    /// <summary>
    /// Reports the connector length as 0.
    /// </summary>
    internal static unsafe double GetConnectorLength(ConnBase* a)
    {
        return 0;
    }

    /// <summary>
    /// Creates no entities in newEnts and returns 0.
    /// </summary>
    internal static unsafe int CreateConnectorEntities(ConnBase* a, ItemStruct* item, AcGeVector3d* xAxis, AcGeVector3d* yAxis, int openEnd, EntityList* newEnts)
    {
        return 0;
    }

    internal static unsafe int GetConnectorFlags(ConnBase* a)
    {
        return 0;
    }

    internal static unsafe Acad.ErrorStatus WriteConnectorDxf(ConnBase* a, AcDbDxfFiler* pfiler)
    {
        return Acad.ErrorStatus.eOk;
    }

    /// <summary>
    /// Runs DestroyPoint3D on zVec before returning 0, so the Point3D behind zVec is no longer live
    /// afterwards. The other arguments are not read.
    /// </summary>
    internal static unsafe int DrawConnector(ConnBase* a, AcGiViewportDraw* pV, ItemStruct* item, Point3D* zVec, int isClipped, double Front, double Back, int hidden, int openEnd, AcDbDatabase* itemsDb)
    {
        DestroyPoint3D(zVec);
        return 0;
    }

    /// <summary>
    /// Same clone pattern with a 1064-byte block and a constructor argument of 0. The copy goes
    /// through the Annotation base for CopyAnnotationData.
    /// </summary>
    internal static unsafe Annotation* CloneCustomObjText(CustomObjText* a)
    {
        CustomObjText* copy;
        CustomObjText* memory = (CustomObjText*)@new(1064ul);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                copy = ConstructCustomObjText(memory, 0);
            }
            else
            {
                copy = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory);
            }
        }
        CopyAnnotationData((Annotation*)a, (Annotation*)copy);
        return (Annotation*)copy;
    }

    internal static unsafe void DestroyCustomTextHolder(CustomTextHolder* a)
    {
        DestroyCustomTextHolderCore(a, 0);
    }

    /// <summary>
    /// Fixed type id for CustomObjText, distinct from the other ids in this class.
    /// </summary>
    internal static unsafe int GetCustomObjTextTypeId(CustomObjText* a)
    {
        return 17891654;
    }

    /// <summary>
    /// Chooses the database to work in. A non-null db other than MasterDatabase() becomes the
    /// custom database, and the active flag on Database() is raised. Null or the master database
    /// switches back to the main database and clears the flag. Each flag write is skipped when the
    /// flag already has the wanted state.
    /// </summary>
    internal static unsafe void SetMapDatabase(MapDatabase* db)
    {
        if (db != null && db != MasterDatabase())
        {
            UseCustomDatabase(db);
            if (IsCustomDatabaseActive(Database()) == 0)
            {
                SetCustomDatabaseActive(Database(), 1);
            }
        }
        else
        {
            UseMainDatabase();
            if (IsCustomDatabaseActive(Database()) != 0)
            {
                SetCustomDatabaseActive(Database(), 0);
            }
        }
    }

    /// <summary>
    /// Asserts write access before filing in, since DXF input changes the object, then reads the
    /// fields through the AcDbObject base.
    /// </summary>
    internal static unsafe Acad.ErrorStatus ReadArchiveDxf(MapsDbArchive* a, AcDbDxfFiler* pfiler)
    {
        AssertWriteEnabled((AcDbObject*)a, 1, 1);
        return ObjectDxfInFields((AcDbObject*)a, pfiler);
    }

    /// <summary>
    /// Filing out only needs read access, which is asserted before the base fields are written.
    /// </summary>
    internal static unsafe Acad.ErrorStatus WriteArchiveDxf(MapsDbArchive* a, AcDbDxfFiler* pfiler)
    {
        AssertReadEnabled((AcDbObject*)a);
        return ObjectDxfOutFields((AcDbObject*)a, pfiler);
    }

    /// <summary>
    /// Swaps the two pointers, not the SpoolOutput objects they point to.
    /// </summary>
    internal static unsafe void SwapSpoolOutputs(SpoolOutput** Swap1, SpoolOutput** Swap2)
    {
        SpoolOutput* temp = *Swap1;
        *Swap1 = *Swap2;
        *Swap2 = temp;
    }

    internal static unsafe MapsDbArchive* AsArchive(MapsDbArchive* p)
    {
        return p;
    }

    /// <summary>
    /// Returns no logical flags, and viewportDraw is not consulted.
    /// </summary>
    internal static unsafe uint GetViewportDrawLogicalFlags(AcGiDrawable* a, AcGiViewportDraw* viewportDraw)
    {
        return 0u;
    }

    /// <summary>
    /// Reports no bounds by returning false, leaving extents as given.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetDrawableBounds(AcGiDrawable* a, AcDbExtents* extents)
    {
        return false;
    }

    internal static unsafe int SetDrawableStream(AcGiDrawable* a, ulong first, ulong second, int flags)
    {
        return 0;
    }

    /// <summary>
    /// Returns kGeometry on every call.
    /// </summary>
    internal static unsafe AcGiDrawable.DrawableType GetDrawableType(AcGiDrawable* a)
    {
        return AcGiDrawable.DrawableType.kGeometry;
    }

    internal static unsafe void ReleaseNative(void* p)
    {
        if (p != null)
        {
            FreeNative(p);
        }
    }

    /// <summary>
    /// The Reset and Release helpers pass 0 as the second argument to their core routines.
    /// </summary>
    internal static unsafe void ResetDrawableHolderB(DrawableHolderB* a)
    {
        ResetDrawableHolderBCore(a, 0);
    }

    internal static unsafe void ReleaseDrawableHolderB(DrawableHolderB* a)
    {
        ReleaseDrawableHolderBCore(a, 0);
    }

    internal static unsafe void ResetDrawableHolderA(DrawableHolderA* a)
    {
        ResetDrawableHolderACore(a, 0);
    }

    internal static unsafe void ReleaseDrawableHolderA(DrawableHolderA* a)
    {
        ReleaseDrawableHolderACore(a, 0);
    }

    /// <summary>
    /// Fixed type id for MapsXtraInfo, distinct from the other ids in this class.
    /// </summary>
    internal static unsafe int GetMapsXtraInfoTypeId(MapsXtraInfo* a)
    {
        return 1104200501;
    }

    internal static unsafe void SaveDimension(Dimension* a, DiskFile* df)
    {
        PrepareDiskFile(df);
        SaveAnnotation((Annotation*)a, df);
    }

    internal static unsafe void SwapDuctEndInfos(DuctEndInfo** Swap1, DuctEndInfo** Swap2)
    {
        DuctEndInfo* temp = *Swap1;
        *Swap1 = *Swap2;
        *Swap2 = temp;
    }

    internal static unsafe Acad.ErrorStatus OpenTextStyleTableRecord(AcDbTextStyleTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, TextStyleTableRecordClass());
    }

    internal static unsafe int GetDimensionTypeId(Dimension* a)
    {
        return -1987766892;
    }

    /// <summary>
    /// PrepareVictaulicLug runs first, and it is the only call that receives info. The two sides
    /// are then drawn in order with selectors 0 and 1, and the result is 0 on every path.
    /// </summary>
    internal static unsafe int DrawVictaulicLug(VictaulicLug* a, AcGiCommonDraw* pW, DuctEndInfo* info)
    {
        PrepareVictaulicLug(a, info);
        DrawVictaulicLugSide(a, pW, 0);
        DrawVictaulicLugSide(a, pW, 1);
        return 0;
    }

    internal static unsafe int GetAttacherFlags(AttacherObj* a)
    {
        return 0;
    }

    /// <summary>
    /// DestroyConnBase always runs, but the storage goes back through delete only when bit 0 of
    /// flags is set. So flags 0 destroys in place, while flags 1 also frees. The returned pointer
    /// is a either way and must not be dereferenced after a free.
    /// </summary>
    internal static unsafe void* DeleteConnBase(ConnBase* a, uint flags)
    {
        DestroyConnBase(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    internal static unsafe void ResetConnectorHolder(ConnectorHolder* a)
    {
        ResetConnectorHolderCore(a, 0);
    }

    internal static unsafe void ReleaseConnectorHolder(ConnectorHolder* a)
    {
        ReleaseConnectorHolderCore(a, 0);
    }

    internal static unsafe int DrawConnDetailPrimary(ConnDetail* a, AcGiCommonDraw* pW, DuctEndInfo* info)
    {
        return 0;
    }

    internal static unsafe int DrawConnDetailSecondary(ConnDetail* a, AcGiCommonDraw* pW, DuctEndInfo* info)
    {
        return 0;
    }

    internal static unsafe void SaveDuctSets(DuctSets* a, DiskFile* df)
    {
        PrepareDiskFile(df);
        SaveAnnotation((Annotation*)a, df);
    }

    internal static unsafe int GetDuctSetsTypeId(DuctSets* a)
    {
        return -1987766890;
    }

    internal static unsafe int GetDuctSizesTypeId(DuctSizes* a)
    {
        return -1987766889;
    }

    internal static unsafe int DrawDummyConn(DummyConn* a, AcGiCommonDraw* pW)
    {
        return 0;
    }

    /// <summary>
    /// Destroys the Point3D behind offset and returns 0. Nothing is drawn and the remaining
    /// arguments are not read.
    /// </summary>
    internal static unsafe int DrawDummyConnInViewport(DummyConn* a, AcGiViewportDraw* pV, Point3D* offset, int layerColour, AcDbObjectId lineTypeId, int notused1, double notused2, double notused3, int plotting, int Create2D, int DrawFlange, AcDbObjectId LayerId, int asHidden)
    {
        DestroyPoint3D(offset);
        return 0;
    }

    internal static unsafe int GetElevationsTypeId(Elevations* a)
    {
        return -1987766891;
    }

    /// <summary>
    /// Takes the connector type from the first int stored in EndData and casts it straight to the
    /// enum, with no range check.
    /// </summary>
    internal static unsafe ConnectorType GetConnectorType(EndData* a)
    {
        return (ConnectorType)(*(int*)a);
    }

    /// <summary>
    /// GetSymbolUtilities and acdbSymUtil return the same services pointer.
    /// </summary>
    internal static unsafe AcDbSymbolUtilities.Services* GetSymbolUtilities()
    {
        return SymbolUtilitiesServices();
    }

    internal static unsafe AcDbSymbolUtilities.Services* acdbSymUtil()
    {
        return SymbolUtilitiesServices();
    }

    internal static unsafe Acad.ErrorStatus MaploadLineTypeFile(AcDbDatabase* pDb, char* pLtype, char* FileName)
    {
        return LoadLineTypeFile(pDb, pLtype, FileName);
    }

    internal static unsafe void Debug(AcGeVector3d* pt, char* desc)
    {}

    /// <summary>
    /// A null container gives 0 and leaves offwidth and offdepth unwritten. Otherwise the result of
    /// GetRealCLineOffsets is passed back.
    /// </summary>
    internal static unsafe int ReadCLineOffsets(MapsContainer* cont, double* offwidth, double* offdepth)
    {
        int retval = 0;
        if (cont != null)
        {
            retval = GetRealCLineOffsets(cont, offwidth, offdepth);
        }
        return retval;
    }

    internal static unsafe Acad.ErrorStatus MapfromAcDbTextStyle(AcGiTextStyle* pStyle, char* pStyleName)
    {
        return fromAcDbTextStyle(pStyle, pStyleName);
    }

    /// <summary>
    /// Reads the holder's first field as the double pointer.
    /// </summary>
    internal static unsafe double* GetDoublePointer(DoublePointerHolder* a)
    {
        return *(double**)a;
    }

    internal static unsafe void ResetEntityList(EntityList* a)
    {
        ResetEntityListCore(a, 0);
    }

    /// <summary>
    /// Lines sit 12 bytes apart, starting at the base pointer in the holder's first field, so which
    /// 2 gives an offset of 24 bytes. which is widened to long before the multiply and is not
    /// bounds-checked.
    /// </summary>
    internal static unsafe MultiDynArrayLine* GetLineAt(LineArrayHolder* a, int which)
    {
        return (MultiDynArrayLine*)(*(byte**)a + which * 12L);
    }

    internal static unsafe void ReleaseEntityList(EntityList* a)
    {
        ReleaseEntityListCore(a, 0);
    }

    /// <summary>
    /// Copies the 64 bits at value into the handle, whereas AssignHandle takes the value directly.
    /// </summary>
    internal static unsafe AcDbHandle* InitHandle(AcDbHandle* a, ulong* value)
    {
        *(long*)a = *(long*)value;
        return a;
    }

    /// <summary>
    /// Returns the first four bytes of the handle's storage as a uint, and the other four bytes are
    /// not read.
    /// </summary>
    internal static unsafe uint GetHandleLowPart(AcDbHandle* a)
    {
        return *(uint*)a;
    }

    internal static unsafe Acad.ErrorStatus OpenLinetypeTable(AcDbDatabase* a, AcDbLinetypeTable** pTable, AcDb.OpenMode mode)
    {
        return GetLinetypeTable(a, pTable, mode);
    }

    /// <summary>
    /// Reads the class-wide fromStretchReactor value that SetFromStretchReactor writes.
    /// </summary>
    internal static int GetFromStretchReactor()
    {
        return fromStretchReactor;
    }

    /// <summary>
    /// Stores stretch and returns it, so the call can be used as an expression.
    /// </summary>
    internal static int SetFromStretchReactor(int stretch)
    {
        fromStretchReactor = stretch;
        return stretch;
    }

    /// <summary>
    /// Uses a 232-byte block and fills the copy with AssignMapsCadInfo, destination first, instead
    /// of CopyAnnotationData.
    /// </summary>
    internal static unsafe MapsCadInfo* CloneMapsCadInfo(MapsCadInfo* a)
    {
        MapsCadInfo* copy;
        MapsCadInfo* memory = (MapsCadInfo*)@new(232ul);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                copy = ConstructMapsCadInfo(memory);
            }
            else
            {
                copy = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(memory);
            }
        }
        AssignMapsCadInfo(copy, a);
        return copy;
    }

    /// <summary>
    /// Same destroy-then-maybe-free pattern as DeleteConnBase.
    /// </summary>
    internal static unsafe void* DeleteCadSplitters(CadSplitters* a, uint flags)
    {
        DestroyCadSplitters(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    /// <summary>
    /// DestroyCadAirturns takes down the object as an EntityHandle before the optional free.
    /// </summary>
    internal static unsafe void* DeleteCadAirturns(CadAirturns* a, uint flags)
    {
        DestroyCadAirturns(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    internal static unsafe void* DeleteCentreLine(CentreLine* a, uint flags)
    {
        DestroyCentreLine(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    /// <summary>
    /// Asserts read access, then builds the transformed copy through the MapsWrapper view of the
    /// container.
    /// </summary>
    internal static unsafe Acad.ErrorStatus GetTransformedCopy(MapsContainer* a, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        AssertReadEnabled((AcDbObject*)a);
        return WrapperTransformedCopy((MapsWrapper*)a, xform, ent);
    }

    /// <summary>
    /// Reads nothing from pfiler and returns 0, and the three filer helpers below do the same.
    /// </summary>
    internal static unsafe int ReadContainerFields(MapsContainer* a, AcDbDwgFiler* pfiler)
    {
        return 0;
    }

    internal static unsafe int WriteContainerFields(MapsContainer* a, AcDbDwgFiler* pfiler)
    {
        return 0;
    }

    internal static unsafe int ReadContainerExtras(MapsContainer* a, AcDbDwgFiler* pfiler)
    {
        return 0;
    }

    internal static unsafe int WriteContainerExtras(MapsContainer* a, AcDbDwgFiler* pfiler)
    {
        return 0;
    }

    /// <summary>
    /// Each item query fetches the ItemStruct with GetItemStruct(a, 1) and does nothing when it is
    /// null. Here that leaves startIndex and endIndex unwritten.
    /// </summary>
    internal static unsafe void GetEndIndices(MapsContainer* a, int* startIndex, int* endIndex)
    {
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            GetItemEndIndices(item, startIndex, endIndex);
        }
    }

    /// <summary>
    /// A null item gives a null ConnDef. Otherwise atEnd and metalOnly pass straight through.
    /// </summary>
    internal static unsafe ConnDef* GetConnectorDef(MapsContainer* a, int atEnd, int metalOnly)
    {
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            return GetItemConnectorDef(item, atEnd, metalOnly);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Normalises the item test to 1 or 0, and a container with no item reports 0.
    /// </summary>
    internal static unsafe int IsCoupler(MapsContainer* a)
    {
        int result = 0;
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            if (ItemIsCoupler(item) != 0)
            {
                result = 1;
            }
        }
        return result;
    }

    internal static unsafe int IsItemKindA(MapsContainer* a)
    {
        int result = 0;
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            if (ItemIsKindA(item) != 0)
            {
                result = 1;
            }
        }
        return result;
    }

    internal static unsafe int IsItemKindB(MapsContainer* a)
    {
        int result = 0;
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            if (ItemIsKindB(item) != 0)
            {
                result = 1;
            }
        }
        return result;
    }

    /// <summary>
    /// A null item leaves nomwidth and nomDepth unwritten.
    /// </summary>
    internal static unsafe void GetNominalSize(MapsContainer* a, int endindex, double* nomwidth, double* nomDepth)
    {
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            GetItemNominalSize(item, endindex, nomwidth, nomDepth);
        }
    }

    /// <summary>
    /// Starts from ItemIsStraight's result, or 0 when there is no item. IsCoupler decides only when
    /// that result is 0 and treatCouplerAsStraight is nonzero: a coupler with flag 1 gives 1, and
    /// with flag 0 gives 0. A nonzero ItemIsStraight value is returned as it is, not forced to 1.
    /// </summary>
    internal static unsafe int IsStraight(MapsContainer* a, int treatCouplerAsStraight)
    {
        int result = 0;
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            result = ItemIsStraight(item);
        }
        if (result == 0 && treatCouplerAsStraight != 0)
        {
            if (IsCoupler(a) != 0)
            {
                result = 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 0.0 when the container has no item, so a missing item and a measured zero give the
    /// same value. GetItemMeasureB behaves the same way.
    /// </summary>
    internal static unsafe double GetItemMeasureA(MapsContainer* a)
    {
        double result = 0;
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            result = GetItemMeasureACore(item);
        }
        return result;
    }

    internal static unsafe double GetItemMeasureB(MapsContainer* a)
    {
        double result = 0;
        ItemStruct* item = GetItemStruct(a, 1);
        if (item != null)
        {
            result = GetItemMeasureBCore(item);
        }
        return result;
    }

    internal static unsafe double* GetDoubleAt(DoubleArrayHolder* a, int which)
    {
        return GetDoubleAtCore(a, which);
    }

    internal static unsafe uint* GetUIntAt(UintPointerHolder* a, int which)
    {
        return GetUIntAtCore(a, which);
    }

    internal static unsafe wSize** GetWSizeAt(WSizeHolder* a, int which)
    {
        return GetWSizeAtCore(a, which);
    }

    internal static unsafe Rect3D* GetRectAt(Rect3DHolder* a, int which)
    {
        return GetRectAtCore(a, which);
    }

    /// <summary>
    /// Passes -1 as the fixed third argument, between line and many.
    /// </summary>
    internal static unsafe int UpdateLineIndex(LineIndexHolder* a, int line, int many)
    {
        return UpdateLineIndexCore(a, line, -1, many);
    }

    internal static unsafe int* GetIntPointer(IntPointerHolder2* a)
    {
        return *(int**)a;
    }

    internal static unsafe Acad.ErrorStatus OpenSymbolTableRecord(AcDbSymbolTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, SymbolTableRecordClass());
    }

    internal static unsafe void ResetItemHolderI(ItemHolderI* a)
    {
        ResetItemHolderICore(a, 0);
    }

    internal static unsafe void DestroyRect3DHolder(Rect3DHolder* a)
    {
        DestroyRect3DHolderCore(a);
    }

    internal static unsafe void ResetItemHolderA(ItemHolderA* a)
    {
        ResetItemHolderACore(a, 0);
    }

    internal static unsafe void ResetItemHolderK(ItemHolderK* a)
    {
        ResetItemHolderKCore(a, 0);
    }

    internal static unsafe void ResetItemHolderL(ItemHolderL* a)
    {
        ResetItemHolderLCore(a, 0);
    }

    internal static unsafe MapsContainer* AsContainer(MapsContainer* p)
    {
        return p;
    }

    /// <summary>
    /// The element getters here and below read the holder's first field as the element base and add
    /// index. IndexAt matches GetIndex, and ObjectIdAt matches GetObjectId.
    /// </summary>
    internal static unsafe void** PointerAt(NativeArray* a, int index)
    {
        return *(void***)a + index;
    }

    internal static unsafe int* IndexAt(IndexList* a, int index)
    {
        return *(int**)a + index;
    }

    internal static unsafe int* GetIndex(IndexList* a, int index)
    {
        return *(int**)a + index;
    }

    internal static unsafe AcDbObjectId* ObjectIdAt(ObjectIdArray* a, int index)
    {
        return *(AcDbObjectId**)a + index;
    }

    internal static unsafe AcDbObjectId* GetObjectId(ObjectIdArray* a, int index)
    {
        return *(AcDbObjectId**)a + index;
    }

    /// <summary>
    /// Returns whatever pointer the core reset hands back.
    /// </summary>
    internal static unsafe ObjectIdArray* ResetObjectIdArray(ObjectIdArray* a)
    {
        return ResetObjectIdArrayCore(a, 0);
    }

    internal static unsafe void ResetItemHolderM(ItemHolderM* a)
    {
        ResetItemHolderMCore(a, 0);
    }

    internal static unsafe void DestroyUintPointerHolder(UintPointerHolder* a)
    {
        DestroyUintPointerHolderCore(a);
    }

    internal static unsafe void DestroyItemHolderT(ItemHolderT* a)
    {
        DestroyItemHolderTCore(a);
    }

    internal static unsafe void ResetItemHolderN(ItemHolderN* a)
    {
        ResetItemHolderNCore(a, 0);
    }

    internal static unsafe void DestroyIntPointerHolder2(IntPointerHolder2* a)
    {
        DestroyIntPointerHolder2Core(a);
    }

    internal static unsafe void DestroyPoint3DListHolder(Point3DListHolder* a)
    {
        DestroyPoint3DListHolderCore(a);
    }

    internal static unsafe Point3D* GetPoint3DListItem(Point3DListHolder* a, int which)
    {
        return GetPoint3DListItemCore(a, which);
    }

    internal static unsafe void SwapInts(int* Swap1, int* Swap2)
    {
        int temp = *Swap1;
        *Swap1 = *Swap2;
        *Swap2 = temp;
    }

    /// <summary>
    /// Same destroy-then-maybe-free pattern as DeleteConnBase.
    /// </summary>
    internal static unsafe void* DeleteFace3D(Face3D* a, uint flags)
    {
        DestroyFace3D(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    internal static unsafe void* DeleteDuctEndInfo(DuctEndInfo* a, uint flags)
    {
        DestroyDuctEndInfo(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    /// <summary>
    /// Returns the base pointer that GetLineAt offsets from.
    /// </summary>
    internal static unsafe MultiDynArrayLine* GetLines(LineArrayHolder* a)
    {
        return *(MultiDynArrayLine**)a;
    }

    internal static unsafe void ReleaseItemHolderA(ItemHolderA* a)
    {
        ReleaseItemHolderACore(a, 0);
    }

    internal static unsafe void ReleaseItemHolderK(ItemHolderK* a)
    {
        ReleaseItemHolderKCore(a, 0);
    }

    internal static unsafe void ReleaseItemHolderL(ItemHolderL* a)
    {
        ReleaseItemHolderLCore(a, 0);
    }

    internal static unsafe void ReleaseItemHolderB(ItemHolderB* a)
    {
        ReleaseItemHolderBCore(a, 0);
    }

    /// <summary>
    /// Same shape as the other buffer frees: null is skipped and the result is always true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreeIndexListBuffer(IndexList* a, int* pBuf, ulong nCount)
    {
        if (pBuf != null)
        {
            FreeMemory(pBuf);
        }
        return true;
    }

    /// <summary>
    /// Ties return a, and MaxInt(-1, 4) gives 4.
    /// </summary>
    internal static int MaxInt(int a, int b)
    {
        int result;
        if (a < b)
        {
            result = b;
        }
        else
        {
            result = a;
        }
        return result;
    }

    /// <summary>
    /// BlockRefExtents is destroyed as a Rect3D through a cast before the optional free.
    /// DestroyBlockRefExtents uses the same cast.
    /// </summary>
    internal static unsafe void* DeleteBlockRefExtents(BlockRefExtents* a, uint flags)
    {
        DestroyRect3D((Rect3D*)a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    internal static unsafe void* DeleteLineInfo(LineInfo* a, uint flags)
    {
        DestroyLineInfo(a);
        if ((flags & 1u) != 0)
        {
            delete(a);
        }
        return a;
    }

    internal static unsafe void ReleaseItemHolderI(ItemHolderI* a)
    {
        ReleaseItemHolderICore(a, 0);
    }

    internal static unsafe Acad.ErrorStatus OpenLayerTableRecord(AcDbLayerTableRecord** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, LayerTableRecordClass());
    }

    internal static unsafe Acad.ErrorStatus OpenLayout(AcDbLayout** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, LayoutClass());
    }

    internal static unsafe void ReleaseItemHolderM(ItemHolderM* a)
    {
        ReleaseItemHolderMCore(a, 0);
    }

    internal static unsafe void ReleaseItemHolderN(ItemHolderN* a)
    {
        ReleaseItemHolderNCore(a, 0);
    }

    /// <summary>
    /// Four bytes per int: with nBufLen 10 and nCount 3, the destination is 40 bytes and 12 bytes
    /// are copied.
    /// </summary>
    internal static unsafe void CopyInts(int* pDest, ulong nBufLen, int* pSource, ulong nCount, [MarshalAs(UnmanagedType.U1)] bool bMove, [MarshalAs(UnmanagedType.U1)] bool bSameBuffer)
    {
        if (nCount > 0)
        {
            if (bSameBuffer)
            {
                memmove_s(pDest, nBufLen * 4, pSource, nCount * 4);
            }
            else
            {
                memcpy_s(pDest, nBufLen * 4, pSource, nCount * 4);
            }
        }
    }

    /// <summary>
    /// Copies grip data pointers only, and the AcDbGripData objects themselves are not copied or
    /// freed.
    /// </summary>
    internal static unsafe void CopyGripData(AcDbGripData** pDest, ulong nBufLen, AcDbGripData** pSource, ulong nCount, [MarshalAs(UnmanagedType.U1)] bool bMove, [MarshalAs(UnmanagedType.U1)] bool bSameBuffer)
    {
        if (nCount > 0)
        {
            if (bSameBuffer)
            {
                memmove_s(pDest, nBufLen * 8, pSource, nCount * 8);
            }
            else
            {
                memcpy_s(pDest, nBufLen * 8, pSource, nCount * 8);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FreeGripBuffer(GripBuffer* a, AcDbGripData** pBuf, ulong nCount)
    {
        if (pBuf != null)
        {
            FreeMemory(pBuf);
        }
        return true;
    }

    internal static unsafe int GetWrapperFlags(MapsWrapper* a)
    {
        return 0;
    }

    /// <summary>
    /// Returns eNotApplicable and writes neither plane nor planarity.
    /// </summary>
    internal static unsafe Acad.ErrorStatus GetEntityPlane(AcDbEntity* a, AcGePlane* plane, AcDb.Planarity* planarity)
    {
        return Acad.ErrorStatus.eNotApplicable;
    }

    internal static unsafe int GetEntityFlags(AcDbEntity* a)
    {
        return 0;
    }

    /// <summary>
    /// Asserts write access before filing in, as ReadArchiveDxf does, but reads the fields through
    /// MapsWrapper.
    /// </summary>
    internal static unsafe Acad.ErrorStatus ReadContainerDxf(MapsContainer* a, AcDbDxfFiler* pfiler)
    {
        AssertWriteEnabled((AcDbObject*)a, 1, 1);
        return WrapperDxfInFields((MapsWrapper*)a, pfiler);
    }

    internal static unsafe void IgnorePointer(void* p)
    {}

    internal static unsafe void DestroyBlockRefExtents(BlockRefExtents* a)
    {
        DestroyRect3D((Rect3D*)a);
    }
}
