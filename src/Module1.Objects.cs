/*
 * Low-level interop helpers for the plug-in's drawing objects and for loading and unloading the
 * module. Delete* methods run a destructor and then release the memory only when bit 0 of flags is
 * set. Create* factories allocate a fixed byte size and construct the object in place, freeing the
 * raw block if the constructor throws. RegisterDesignObjClasses hands five of these factories to
 * newAcRxClass. Forwarders send MapDesignObj and CALVEZAMapWrapper filing, drawing and grip calls
 * to the MapsWrapper or AcDbEntity base behaviour, and pointer helpers read fields at fixed
 * offsets, treating a holder's first 8 bytes as the address of its element buffer.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Runs the destructor first, then frees the storage through FreeObject only when bit 0 of
    /// flags is set and the pointer is non-null. The same pointer is returned either way. For
    /// example, flags 1 destroys and frees, while flags 0 only destroys and leaves the storage to
    /// whoever owns it.
    /// </summary>
    internal static void* DeleteMapsContainer(MapsContainer* container, uint flags)
    {
        DestroyMapsContainer(container);
        if (((uint)flags & 1) != 0 && container != null)
        {
            FreeObject(container);
        }
        return container;
    }

    internal static void DestroyLineArrayHolder(LineArrayHolder* holder)
    {
        DestroyLineArrayHolderCore(holder);
    }

    /// <summary>
    /// Reads the holder's first 8 bytes as an address and returns it as the start of the int item
    /// buffer, so the holder must already point at a live buffer.
    /// </summary>
    internal static int* GetItemHolderTItems(ItemHolderT* holder)
    {
        return (int*)*(long*)holder;
    }

    internal static void* DeleteMapsCadInfo(MapsCadInfo* info, uint flags)
    {
        DestroyMapsCadInfo(info);
        if (((uint)flags & 1) != 0)
        {
            delete(info);
        }
        return info;
    }

    internal static void DestroyDoubleArrayHolder(DoubleArrayHolder* holder)
    {
        DestroyDoubleArrayHolderCore(holder);
    }

    internal static Acad.ErrorStatus OpenViewportTable(AcDbDatabase* database, AcDbViewportTable** table, AcDb.OpenMode mode)
    {
        return GetViewportTable(database, table, mode);
    }

    /// <summary>
    /// The element address is the buffer base (the array's first 8 bytes) plus index times 8,
    /// because each slot holds one pointer. With a base of 4096 and index 3 the result is 4120.
    /// Nothing checks the index, so the caller must keep it within the array's count.
    /// </summary>
    internal static void** GetPointer(NativeArray* array, int index)
    {
        return (void**)((long)index * 8 + *(long*)array);
    }

    /// <summary>
    /// Copies the 8-byte object id value into the hard pointer id, so both refer to the same
    /// object. The overload below writes 0, which gives a null id.
    /// </summary>
    internal static AcDbHardPointerId* InitHardPointerId(AcDbHardPointerId* pointerId, AcDbObjectId* objectId)
    {
        *(long*)pointerId = *(long*)objectId;
        return pointerId;
    }

    internal static AcDbHardPointerId* InitHardPointerId(AcDbHardPointerId* pointerId)
    {
        *(long*)pointerId = 0;
        return pointerId;
    }

    /// <summary>
    /// Bit 0 of flags decides whether the storage is released after the annotation destructor runs.
    /// </summary>
    internal static void* DeleteAnnotation(Annotation* annotation, uint flags)
    {
        DestroyAnnotation(annotation);
        if (((uint)flags & 1) != 0)
        {
            delete(annotation);
        }
        return annotation;
    }

    /// <summary>
    /// Passes 0 as the second argument to the core routine. DestroyNativeNode and ReleaseNativeNode
    /// differ only in which core routine they reach.
    /// </summary>
    internal static void DestroyNativeNode(NativeNode* node)
    {
        DestroyNativeNodeCore(node, 0);
    }

    internal static void ReleaseNativeNode(NativeNode* node)
    {
        ReleaseNativeNodeCore(node, 0);
    }

    /// <summary>
    /// Returns a fixed type code that differs from the one GetItemNumTypeId returns, so the two
    /// kinds have distinct identifiers.
    /// </summary>
    internal static int GetMapsCadInfoTypeId(MapsCadInfo* info)
    {
        return -1987766896;
    }

    /// <summary>
    /// Calls PrepareDiskFile before the shared Annotation save writes anything. The ItemNum is
    /// passed through its Annotation view, which relies on an ItemNum beginning with the Annotation
    /// layout.
    /// </summary>
    internal static void SaveItemNum(ItemNum* itemNum, DiskFile* diskFile)
    {
        PrepareDiskFile(diskFile);
        SaveAnnotation((Annotation*)itemNum, diskFile);
    }

    internal static int GetItemNumTypeId(ItemNum* itemNum)
    {
        return -1987766894;
    }

    /// <summary>
    /// Each runtime class is created with its name, its parent and the factory that builds it.
    /// MapsWrapper derives from AcDbEntity, MapsDbArchive derives from AcDbObject, and
    /// MapsContainer, MapDesignObj and CALVEZAMapWrapper derive from MapsWrapper. MapsWrapper is
    /// created first, so the parent already exists when the three later classes name it. The
    /// returned descriptors are kept in static fields.
    /// </summary>
    internal static void RegisterDesignObjClasses()
    {
        mapsWrapperClass = newAcRxClass("MapsWrapper", "AcDbEntity", &CreateMapsWrapper);
        mapsContainerClass = newAcRxClass("MapsContainer", "MapsWrapper", &CreateMapsContainer);
        mapsDbArchiveClass = newAcRxClass("MapsDbArchive", "AcDbObject", &CreateMapsDbArchive);
        mapDesignObjClass = newAcRxClass("MapDesignObj", "MapsWrapper", &CreateMapDesignObj);
        calvezaMapWrapperClass = newAcRxClass("CALVEZAMapWrapper", "MapsWrapper", &CreateCalvezaMapWrapper);
    }

    /// <summary>
    /// MapDesignObj adds no filing of its own. DWG out and both DXF directions go straight to the
    /// MapsWrapper routines, and the DXF ones check the open mode before calling the entity base.
    /// </summary>
    internal static Acad.ErrorStatus MapDesignObjDwgOutFields(MapDesignObj* mapObj, AcDbDwgFiler* filer)
    {
        return WrapperDwgOutFields((MapsWrapper*)mapObj, filer);
    }

    internal static Acad.ErrorStatus MapDesignObjDxfInFields(MapDesignObj* mapObj, AcDbDxfFiler* filer)
    {
        return WrapperDxfInFields((MapsWrapper*)mapObj, filer);
    }

    internal static Acad.ErrorStatus MapDesignObjDxfOutFields(MapDesignObj* mapObj, AcDbDxfFiler* filer)
    {
        return WrapperDxfOutFields((MapsWrapper*)mapObj, filer);
    }

    /// <summary>
    /// Looks up the DesignObj behind the map object and appends the points through AddNodesCore
    /// with both trailing options 0. When there is no DesignObj, nothing happens.
    /// </summary>
    internal static void AddNodes(MapDesignObj* mapObj, Point3DHolder* points)
    {
        DesignObj* pDesObj = GetDesignObj(mapObj);
        if (pDesObj != null)
        {
            AddNodesCore(pDesObj, points, 0, 0);
        }
    }

    /// <summary>
    /// Returns 0 when there is no DesignObj or newNode is null; otherwise it returns the value from
    /// InsertNodeCore. Write access is asserted before the insert and the graphics are flagged as
    /// modified after it. That order ties the change to an object opened for write and lets the
    /// entity's display be regenerated once the edit is complete.
    /// </summary>
    internal static int InsertNode(MapDesignObj* mapObj, LineNode* newNode, int nodePosIsAbs)
    {
        int num = 0;
        DesignObj* pDesObj = GetDesignObj(mapObj);
        if (pDesObj != null && newNode != null)
        {
            AssertWriteEnabled((AcDbObject*)mapObj, 1, 1);
            num = InsertNodeCore(pDesObj, newNode, nodePosIsAbs);
            RecordGraphicsModified((AcDbEntity*)mapObj, 1);
        }
        return num;
    }

    internal static Acad.ErrorStatus MapDesignObjTransformedCopy(MapDesignObj* mapsObj, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        return Acad.ErrorStatus.eOk;
    }

    /// <summary>
    /// This overload, without a projection plane, uses AcDbEntity's default intersection.
    /// </summary>
    internal static Acad.ErrorStatus MapDesignObjIntersectWith(MapDesignObj* mapObj, AcDbEntity* ent, AcDb.Intersect intType, Point3dArray* points, int thisGsMarker, int otherGsMarker)
    {
        return EntityIntersectWith((AcDbEntity*)mapObj, ent, intType, points, thisGsMarker, otherGsMarker);
    }

    internal static Acad.ErrorStatus MapDesignObjIntersectWith(MapDesignObj* mapsObj, AcDbEntity* ent, AcDb.Intersect intType, AcGePlane* projPlane, Point3dArray* points, int thisGsMarker, int otherGsMarker)
    {
        return Acad.ErrorStatus.eOk;
    }

    internal static void DrawLineSection(MapDesignObj* mapObj, AcGiCommonDraw* mode, LineSection* line)
    {
    }

    /// <summary>
    /// Returns 0 when there is no DesignObj; otherwise it returns the value from
    /// FindLinesInFaceCore, which works from the face and view direction and fills lineIndexes.
    /// FindNodesInFace below does the same for nodes.
    /// </summary>
    internal static int FindLinesInFace(MapDesignObj* mapObj, Face3D* face, Point3D* viewDir, IntPointerHolder* lineIndexes)
    {
        int num = 0;
        DesignObj* pDesObj = GetDesignObj(mapObj);
        if (pDesObj != null)
        {
            num = FindLinesInFaceCore(pDesObj, face, viewDir, lineIndexes);
        }
        return num;
    }

    internal static int FindNodesInFace(MapDesignObj* mapObj, Face3D* face, Point3D* viewDir, IntPointerHolder* nodeIndexes)
    {
        int num = 0;
        DesignObj* pDesObj = GetDesignObj(mapObj);
        if (pDesObj != null)
        {
            num = FindNodesInFaceCore(pDesObj, face, viewDir, nodeIndexes);
        }
        return num;
    }

    /// <summary>
    /// Bounds handling for which is left to GetGripAtCore.
    /// </summary>
    internal static GripPoint3D* GetGripAt(GripArray* grips, int which)
    {
        return GetGripAtCore(grips, which);
    }

    internal static void DestroyNativeStack(NativeStack* stack)
    {
        DestroyNativeStackCore(stack, 0);
    }

    internal static void DestroyGripArray(GripArray* grips)
    {
        DestroyGripArrayCore(grips);
    }

    internal static MapDesignObj* AsMapDesignObj(MapDesignObj* mapObj)
    {
        return mapObj;
    }

    internal static void ReleaseNativeStack(NativeStack* stack)
    {
        ReleaseNativeStackCore(stack, 0);
    }

    internal static int ftk(MapsWrapper* wrapper)
    {
        return 0;
    }

    internal static void ftl(void* pointer)
    {
    }

    /// <summary>
    /// Returns the smaller argument, and returns first when the two are equal. For example (7, 3)
    /// gives 3 and (5, 5) gives 5.
    /// </summary>
    internal static int MinInt(int first, int second)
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

    /// <summary>
    /// The wrapper's traits come from the entity base, so layer, colour and similar properties
    /// follow the stored entity data.
    /// </summary>
    internal static uint WrapperSetTraits(MapsWrapper* wrapper, AcGiDrawableTraits* traits)
    {
        return EntitySetTraits((AcDbObject*)wrapper, traits);
    }

    /// <summary>
    /// Reading DXF changes the object, so write access is asserted before the AcDbEntity base files
    /// the common entity fields.
    /// </summary>
    internal static Acad.ErrorStatus WrapperDxfInFields(MapsWrapper* wrapper, AcDbDxfFiler* filer)
    {
        AssertWriteEnabled((AcDbObject*)wrapper, 1, 1);
        return EntityDxfInFields((AcDbEntity*)wrapper, filer);
    }

    /// <summary>
    /// Writing DXF only reads the object, so read access is enough before the base writes the
    /// common entity fields.
    /// </summary>
    internal static Acad.ErrorStatus WrapperDxfOutFields(MapsWrapper* wrapper, AcDbDxfFiler* filer)
    {
        AssertReadEnabled((AcDbObject*)wrapper);
        return EntityDxfOutFields((AcDbEntity*)wrapper, filer);
    }

    /// <summary>
    /// This and the following Wrapper* methods cast the wrapper to the entity base and pass
    /// through. The cast relies on MapsWrapper beginning with the AcDbEntity layout.
    /// </summary>
    internal static int WrapperWorldDraw(MapsWrapper* wrapper, AcGiWorldDraw* mode)
    {
        return EntityWorldDraw((AcDbObject*)wrapper, mode);
    }

    internal static Acad.ErrorStatus WrapperGeomExtents(MapsWrapper* wrapper, AcDbExtents* extents)
    {
        return EntityGeomExtents((AcDbEntity*)wrapper, extents);
    }

    internal static Acad.ErrorStatus WrapperTransformedCopy(MapsWrapper* wrapper, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        return EntityTransformedCopy((AcDbEntity*)wrapper, xform, ent);
    }

    /// <summary>
    /// Grip points, snap modes and geometry ids are all gathered by the base entity, so the wrapper
    /// exposes the default grips.
    /// </summary>
    internal static Acad.ErrorStatus WrapperGripPoints(MapsWrapper* wrapper, Point3dArray* gripPoints, IndexList* osnapModes, IndexList* geomIds)
    {
        return EntityGripPoints((AcDbEntity*)wrapper, gripPoints, osnapModes, geomIds);
    }

    internal static Acad.ErrorStatus WrapperMoveGripPoints(MapsWrapper* wrapper, IndexList* indices, AcGeVector3d* offset)
    {
        return EntityMoveGripPoints((AcDbEntity*)wrapper, indices, offset);
    }

    internal static void fue(void* pointer)
    {
    }

    /// <summary>
    /// Entity teardown goes through the general object destructor, because an entity is an
    /// AcDbObject at its start.
    /// </summary>
    internal static void DestroyEntity(AcDbEntity* entity)
    {
        DestroyObject((AcDbObject*)entity);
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

    internal static void CalvezaMapWrapperViewportDraw(CALVEZAMapWrapper* wrapper, AcGiViewportDraw* viewport)
    {
    }

    /// <summary>
    /// CALVEZAMapWrapper reuses the MapsWrapper DWG and DXF routines in both directions and adds no
    /// fields of its own.
    /// </summary>
    internal static Acad.ErrorStatus CalvezaMapWrapperDwgInFields(CALVEZAMapWrapper* wrapper, AcDbDwgFiler* filer)
    {
        return WrapperDwgInFields((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperDwgOutFields(CALVEZAMapWrapper* wrapper, AcDbDwgFiler* filer)
    {
        return WrapperDwgOutFields((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperDxfInFields(CALVEZAMapWrapper* wrapper, AcDbDxfFiler* filer)
    {
        return WrapperDxfInFields((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperDxfOutFields(CALVEZAMapWrapper* wrapper, AcDbDxfFiler* filer)
    {
        return WrapperDxfOutFields((MapsWrapper*)wrapper, filer);
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperStretchPoints(CALVEZAMapWrapper* wrapper, Point3dArray* stretchPoints)
    {
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperMovePoints(CALVEZAMapWrapper* wrapper, IndexList* indices, AcGeVector3d* offset)
    {
        AssertWriteEnabled((AcDbObject*)wrapper, 1, 1);
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperTransformedCopy(CALVEZAMapWrapper* wrapper, AcGeMatrix3d* xform, AcDbEntity** ent)
    {
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus CalvezaMapWrapperGeomExtents(CALVEZAMapWrapper* wrapper, AcDbExtents* extents)
    {
        return Acad.ErrorStatus.eOk;
    }

    /// <summary>
    /// Bounds handling for which is left to GetSegmentAtCore.
    /// </summary>
    internal static LineSegment* GetSegmentAt(NativeSegments* segments, int which)
    {
        return GetSegmentAtCore(segments, which);
    }

    internal static CALVEZAMapWrapper* AsCalvezaMapWrapper(CALVEZAMapWrapper* wrapper)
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

    internal static int CreateOvalConnEntities(OvalConn* conn, ItemStruct* item, AcGeVector3d* xAxis, AcGeVector3d* yAxis, int openEnd, EntityList* newEnts)
    {
        return 0;
    }

    internal static int DrawFishPlateRectConnInViewport(FishPlateRectConn* conn, AcGiViewportDraw* viewport, Point3D* offset, int layerColour, AcDbObjectId lineTypeId, int reserved1, double reserved2, double reserved3, int plotting, int create2D, int drawFlange, AcDbObjectId layerId, int asHidden)
    {
        DestroyPoint3D(offset);
        return 0;
    }

    internal static int CreateRectConnEntities(RectConn* conn, ItemStruct* item, AcGeVector3d* xAxis, AcGeVector3d* yAxis, int openEnd, EntityList* newEnts)
    {
        return 0;
    }

    /// <summary>
    /// Copies the point stored at the start of gripData into point and returns point itself, so the
    /// caller gets its own buffer back.
    /// </summary>
    internal static AcGePoint3d* GetTextGripPoint(TextGripData* gripData, AcGePoint3d* point)
    {
        CopyPoint(point, (AcGePoint3d*)gripData);
        return point;
    }

    /// <summary>
    /// FindObjectId returns -1 when the id does not occur from start onward, so any other index
    /// counts as found. The U1 marshalling makes the bool cross to native callers as a single byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ContainsObjectId(ObjectIdArray* ids, AcDbObjectId* value, int start)
    {
        return FindObjectId(ids, value, start) != -1;
    }

    /// <summary>
    /// The width factor and character width are recomputed only after SetTextStyleCore succeeds,
    /// because both depend on the new style. On failure neither is touched and false is returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetTextStyle(TextOrienter* orienter, AcGiTextStyle* style, AcDbObjectId styleId, double height)
    {
        bool result = false;
        if (SetTextStyleCore(orienter, style, styleId, height))
        {
            UpdateWidthFactor(orienter);
            UpdateCharWidth(orienter);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Each AcGePoint2d holds two doubles, which is 16 bytes. Index 2 on a buffer starting at 4096
    /// therefore gives 4128. The base address comes from the array's first 8 bytes.
    /// </summary>
    internal static AcGePoint2d* GetPoint2dAt(Point2dArray* array, int index)
    {
        return (AcGePoint2d*)((long)index * 16 + *(long*)array);
    }

    /// <summary>
    /// Both sizes are in points and are multiplied by 16 to get bytes. memmove_s is used when
    /// source and dest share a buffer, because the ranges may overlap. memcpy_s is used otherwise.
    /// Both _s forms check that count fits in bufferLength. A count of 0 copies nothing.
    /// </summary>
    internal static void CopyPoints2d(AcGePoint2d* dest, ulong bufferLength, AcGePoint2d* source, ulong count, [MarshalAs(UnmanagedType.U1)] bool move, [MarshalAs(UnmanagedType.U1)] bool sameBuffer)
    {
        if (count != 0)
        {
            if (sameBuffer)
            {
                memmove_s(dest, bufferLength * 16, source, count * 16);
            }
            else
            {
                memcpy_s(dest, bufferLength * 16, source, count * 16);
            }
        }
    }

    /// <summary>
    /// The buffer is freed only when it is non-null, and true is returned in every case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FreePoint2dArrayBuffer(Point2dArray* array, AcGePoint2d* buffer, ulong count)
    {
        if (buffer != null)
        {
            FreeMemory(buffer);
        }
        return true;
    }

    /// <summary>
    /// Copies the exception reference from source into target and returns target, so assignments
    /// can be chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static std.exception_ptr* AssignExceptionPtr(std.exception_ptr* target, std.exception_ptr* source)
    {
        __ExceptionPtrCopy(target, source);
        return target;
    }

    internal static void DestroyIteratorBase(std._Iterator_base12* iterator)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static std.lb* AssignLb(std.lb* target, std.lb* source)
    {
        return target;
    }

    /// <summary>
    /// An object id's only content is the stub pointer, stored as its 8-byte value.
    /// </summary>
    internal static AcDbObjectId* InitObjectId(AcDbObjectId* objectId, AcDbStub* stub)
    {
        *(long*)objectId = (long)stub;
        return objectId;
    }

    /// <summary>
    /// Colour and transparency each occupy 4 bytes, so assignment and copy construction are a
    /// single int copy.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static AcCmEntityColor* AssignColor(AcCmEntityColor* target, AcCmEntityColor* color)
    {
        *(int*)target = *(int*)color;
        return target;
    }

    internal static AcCmEntityColor* InitColor(AcCmEntityColor* target, AcCmEntityColor* color)
    {
        *(int*)target = *(int*)color;
        return target;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static AcCmTransparency* AssignTransparency(AcCmTransparency* target, AcCmTransparency* other)
    {
        *(int*)target = *(int*)other;
        return target;
    }

    /// <summary>
    /// Assignment is delegated to CopyLinearGroupInfo, which receives target first and source
    /// second.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static LinearGroupInfo* AssignLinearGroupInfo(LinearGroupInfo* target, LinearGroupInfo* other)
    {
        CopyLinearGroupInfo(target, other);
        return target;
    }

    /// <summary>
    /// A negative HRESULT signals failure and is raised as a COM error. Zero and positive success
    /// codes return normally.
    /// </summary>
    internal static void CheckHResult(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    /// <summary>
    /// The target is initialised first, because VariantCopy clears its destination before copying.
    /// Without the VariantInit call it would clear uninitialised memory. A failing copy is raised
    /// through _com_issue_error.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static _variant_t* CopyVariant(_variant_t* target, _variant_t* source)
    {
        VariantInit((tagVARIANT*)target);
        int num = VariantCopy((tagVARIANT*)target, (tagVARIANT*)source);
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

    /// <summary>
    /// Default construction passes 0 as the constructor's extra argument.
    /// </summary>
    internal static void ConstructMapsWrapperDefault(MapsWrapper* wrapper)
    {
        ConstructMapsWrapper(wrapper, 0);
    }

    /// <summary>
    /// Text style assignment is done through the shared AcGiParameter assignment.
    /// </summary>
    internal static AcGiTextStyle* AssignTextStyle(AcGiTextStyle* target, AcGiTextStyle* source)
    {
        AssignParameter((AcGiParameter*)target, (AcGiParameter*)source);
        return target;
    }

    /// <summary>
    /// Destroying a parameter releases its copy-on-write share instead of freeing the data
    /// directly.
    /// </summary>
    internal static void DestroyParameter(AcGiParameter* parameter)
    {
        ReleaseCopyOnWrite((AcRxCopyOnWriteObject*)parameter);
    }

    /// <summary>
    /// Every connection kind (circular, rectangular, oval) is torn down through the shared ConnBase
    /// destructor before the optional delete.
    /// </summary>
    internal static void* DeleteCircConn(CircConn* conn, uint flags)
    {
        DestroyConnBase((ConnBase*)conn);
        if (((uint)flags & 1) != 0)
        {
            delete(conn);
        }
        return conn;
    }

    internal static void* DeleteRectConn(RectConn* conn, uint flags)
    {
        DestroyConnBase((ConnBase*)conn);
        if (((uint)flags & 1) != 0)
        {
            delete(conn);
        }
        return conn;
    }

    internal static void* DeleteOvalConn(OvalConn* conn, uint flags)
    {
        DestroyConnBase((ConnBase*)conn);
        if (((uint)flags & 1) != 0)
        {
            delete(conn);
        }
        return conn;
    }

    internal static Storable* CreateAnnotAlignType()
    {
        AnnotAlignType* ptr = (AnnotAlignType*)@new(32UL);
        bool flag = false;
        AnnotAlignType* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructAnnotAlignType(ptr, 0);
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

    /// <summary>
    /// Builds an AnnotAlignType in storage that already exists, passing 0 as the constructor's
    /// extra argument.
    /// </summary>
    internal static void ConstructAnnotAlignTypeDefault(AnnotAlignType* alignType)
    {
        ConstructAnnotAlignType(alignType, 0);
    }

    internal static Storable* CreateAnnotationViewType()
    {
        AnnotationViewType* ptr = (AnnotationViewType*)@new(64UL);
        bool flag = false;
        AnnotationViewType* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructAnnotationViewType(ptr, 0);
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

    internal static void ConstructAnnotationViewTypeDefault(AnnotationViewType* viewType)
    {
        ConstructAnnotationViewType(viewType, 0);
    }

    /// <summary>
    /// AnnotMod takes 112 bytes and is built with a 0 extra argument, like AnnotAlignType.
    /// </summary>
    internal static Storable* CreateAnnotMod()
    {
        AnnotMod* ptr = (AnnotMod*)@new(112UL);
        bool flag = false;
        AnnotMod* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructAnnotMod(ptr, 0);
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

    internal static void ConstructAnnotModDefault(AnnotMod* annotMod)
    {
        ConstructAnnotMod(annotMod, 0);
    }

    /// <summary>
    /// Bit 0 of flags again decides whether delete releases the AnnotMod after its destructor.
    /// </summary>
    internal static void* DeleteAnnotMod(AnnotMod* annotMod, uint flags)
    {
        DestroyAnnotMod(annotMod);
        if (((uint)flags & 1) != 0)
        {
            delete(annotMod);
        }
        return annotMod;
    }

    /// <summary>
    /// An Annotation takes 984 bytes and its constructor takes no extra argument. The larger types
    /// below that are saved or copied through the Annotation view need at least this size.
    /// </summary>
    internal static Storable* CreateAnnotation()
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

    /// <summary>
    /// ItemNum takes 1344 bytes. SaveItemNum treats it as an Annotation, so it must begin with that
    /// layout.
    /// </summary>
    internal static Storable* CreateItemNum()
    {
        ItemNum* ptr = (ItemNum*)@new(1344UL);
        bool flag = false;
        ItemNum* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructItemNum(ptr);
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

    internal static void* DeleteItemNum(ItemNum* itemNum, uint flags)
    {
        DestroyItemNum(itemNum);
        if (((uint)flags & 1) != 0)
        {
            delete(itemNum);
        }
        return itemNum;
    }

    /// <summary>
    /// Elevations takes 1136 bytes and uses the same guarded construction.
    /// </summary>
    internal static Storable* CreateElevations()
    {
        Elevations* ptr = (Elevations*)@new(1136UL);
        bool flag = false;
        Elevations* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructElevations(ptr);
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

    internal static void* DeleteElevations(Elevations* elevations, uint flags)
    {
        DestroyElevations(elevations);
        if (((uint)flags & 1) != 0)
        {
            delete(elevations);
        }
        return elevations;
    }

    internal static ConnDetail* AssignConnDetail(ConnDetail* target, ConnDetail* source)
    {
        return target;
    }

    /// <summary>
    /// Default construction passes zero for all three arguments.
    /// </summary>
    internal static void ConstructDuctEndInfoDefault(DuctEndInfo* endInfo)
    {
        ConstructDuctEndInfo(endInfo, 0L, 0u, 0);
    }

    /// <summary>
    /// AliasTexts takes 984 bytes, the same size as Annotation.
    /// </summary>
    internal static Storable* CreateAliasTexts()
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

    /// <summary>
    /// Passes source first and target second to CopyAnnotationData, the reverse of this method's
    /// own parameter order. Only the Annotation part is copied.
    /// </summary>
    internal static AliasTexts* AssignAliasTexts(AliasTexts* target, AliasTexts* source)
    {
        CopyAnnotationData((Annotation*)source, (Annotation*)target);
        return target;
    }

    internal static void* DeleteAliasTexts(AliasTexts* aliasTexts, uint flags)
    {
        DestroyAliasTexts(aliasTexts);
        if (((uint)flags & 1) != 0)
        {
            delete(aliasTexts);
        }
        return aliasTexts;
    }

    /// <summary>
    /// DuctSets takes 1176 bytes.
    /// </summary>
    internal static Storable* CreateDuctSets()
    {
        DuctSets* ptr = (DuctSets*)@new(1176UL);
        bool flag = false;
        DuctSets* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructDuctSets(ptr);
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

    internal static void* DeleteDuctSets(DuctSets* ductSets, uint flags)
    {
        DestroyDuctSets(ductSets);
        if (((uint)flags & 1) != 0)
        {
            delete(ductSets);
        }
        return ductSets;
    }

    /// <summary>
    /// Dimension takes 1088 bytes.
    /// </summary>
    internal static Storable* CreateDimension()
    {
        Dimension* ptr = (Dimension*)@new(1088UL);
        bool flag = false;
        Dimension* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructDimension(ptr);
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

    internal static void* DeleteDimension(Dimension* dimension, uint flags)
    {
        DestroyDimension(dimension);
        if (((uint)flags & 1) != 0)
        {
            delete(dimension);
        }
        return dimension;
    }

    /// <summary>
    /// CustomObjText takes 1064 bytes and passes 0 as the constructor's extra argument.
    /// </summary>
    internal static Storable* CreateCustomObjText()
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

    internal static void ConstructCustomObjTextDefault(CustomObjText* text)
    {
        ConstructCustomObjText(text, 0);
    }

    internal static void* DeleteCustomObjText(CustomObjText* text, uint flags)
    {
        DestroyCustomObjText(text);
        if (((uint)flags & 1) != 0)
        {
            delete(text);
        }
        return text;
    }

    /// <summary>
    /// DuctSizes takes 1056 bytes.
    /// </summary>
    internal static Storable* CreateDuctSizes()
    {
        DuctSizes* ptr = (DuctSizes*)@new(1056UL);
        bool flag = false;
        DuctSizes* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructDuctSizes(ptr);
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

    internal static void* DeleteDuctSizes(DuctSizes* ductSizes, uint flags)
    {
        DestroyDuctSizes(ductSizes);
        if (((uint)flags & 1) != 0)
        {
            delete(ductSizes);
        }
        return ductSizes;
    }

    /// <summary>
    /// Reads the dimension pointer from the dim data's first 8 bytes.
    /// </summary>
    internal static AcDbDimension* GetDimDataDimension(AcDbDimData* dimData)
    {
        return (AcDbDimension*)*(long*)dimData;
    }

    /// <summary>
    /// The grip point sits at offset 0, so the grip data's address is also the point's address.
    /// </summary>
    internal static AcGePoint3d* GetGripDataPoint(AcDbGripData* gripData)
    {
        return (AcGePoint3d*)gripData;
    }

    internal static Storable* CreateMapsCadInfo()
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

    /// <summary>
    /// Builds a container in storage that already exists, passing 0 as the extra argument.
    /// </summary>
    internal static void ConstructMapsContainerDefault(MapsContainer* container)
    {
        ConstructMapsContainer(container, 0);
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

    internal static void ConstructMapsDbArchiveDefault(MapsDbArchive* archive)
    {
        ConstructMapsDbArchive(archive, 0);
    }

    /// <summary>
    /// MapsXtraInfo takes 56 bytes.
    /// </summary>
    internal static Storable* CreateMapsXtraInfo()
    {
        MapsXtraInfo* ptr = (MapsXtraInfo*)@new(56UL);
        bool flag = false;
        MapsXtraInfo* ptr2;
        try
        {
            if (ptr != null)
            {
                ptr2 = ConstructMapsXtraInfo(ptr);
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

    internal static void* DeleteMapsXtraInfo(MapsXtraInfo* extraInfo, uint flags)
    {
        DestroyMapsXtraInfo(extraInfo);
        if (((uint)flags & 1) != 0)
        {
            delete(extraInfo);
        }
        return extraInfo;
    }

    /// <summary>
    /// The map and tag teardowns pass 0 as the extra argument to their core routines where one is
    /// taken.
    /// </summary>
    internal static void DestroyNativeMap(NativeMap* map)
    {
        DestroyNativeMapCore(map, 0);
    }

    internal static void ReleaseNativeMap(NativeMap* map)
    {
        ReleaseNativeMapCore(map, 0);
    }

    internal static void DestroyNativeTag(NativeTag* tag)
    {
        DestroyNativeTagCore(tag);
    }

    /// <summary>
    /// The array's own destructor runs before the optional delete of the array object.
    /// </summary>
    internal static void* DeleteNativeArray(NativeArray* array, uint flags)
    {
        DestroyNativeArray(array);
        if (((uint)flags & 1) != 0)
        {
            delete(array);
        }
        return array;
    }

    /// <summary>
    /// Allocates 168 bytes with AllocateObject and constructs a MapsWrapper in place; this is the
    /// factory registered for MapsWrapper. If the constructor throws, flag stays false and the
    /// finally block frees the raw block through FreeObject. ptr2 keeps that address because result
    /// is still null at that point. The four factories below follow the same pattern, with sizes
    /// from 104 for MapsDbArchive to 1592 for CALVEZAMapWrapper.
    /// </summary>
    internal static AcRxObject* CreateMapsWrapper()
    {
        void* ptr = AllocateObject(168ul);
        MapsWrapper* result = null;
        MapsWrapper* ptr2 = (MapsWrapper*)ptr;
        bool flag = false;
        try
        {
            result = (MapsWrapper*)ConstructMapsWrapper((MapsWrapper*)ptr, 0L);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeObject), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* CreateMapsContainer()
    {
        void* ptr = AllocateObject(952ul);
        MapsContainer* result = null;
        MapsContainer* ptr2 = (MapsContainer*)ptr;
        bool flag = false;
        try
        {
            result = (MapsContainer*)ConstructMapsContainer((MapsContainer*)ptr, 0L);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeObject), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* CreateMapsDbArchive()
    {
        void* ptr = AllocateObject(104ul);
        MapsDbArchive* result = null;
        MapsDbArchive* ptr2 = (MapsDbArchive*)ptr;
        bool flag = false;
        try
        {
            result = (MapsDbArchive*)ConstructMapsDbArchive((MapsDbArchive*)ptr, 0L);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeObject), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* CreateMapDesignObj()
    {
        void* ptr = AllocateObject(1280ul);
        MapDesignObj* result = null;
        MapDesignObj* ptr2 = (MapDesignObj*)ptr;
        bool flag = false;
        try
        {
            result = (MapDesignObj*)ConstructMapDesignObj((MapDesignObj*)ptr);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeObject), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    internal static AcRxObject* CreateCalvezaMapWrapper()
    {
        void* ptr = AllocateObject(1592ul);
        CALVEZAMapWrapper* result = null;
        CALVEZAMapWrapper* ptr2 = (CALVEZAMapWrapper*)ptr;
        bool flag = false;
        try
        {
            result = ConstructCalvezaMapWrapper((CALVEZAMapWrapper*)ptr);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeObject), ptr2);
            }
        }
        return (AcRxObject*)result;
    }

    /// <summary>
    /// A null item returns 0 without calling ItemIsFlex; otherwise checkcLine is passed through
    /// unchanged.
    /// </summary>
    internal static int IsFlex(ItemStruct* item, int checkcLine)
    {
        int result = 0;
        if (item != null)
        {
            result = ItemIsFlex(item, checkcLine);
        }
        return result;
    }

    /// <summary>
    /// Opens by id through acdbOpenObject and passes the viewport table class descriptor, so the
    /// opened object is checked against that class.
    /// </summary>
    internal static Acad.ErrorStatus OpenViewportTable(AcDbViewportTable** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased)
    {
        return acdbOpenObject((AcDbObject**)pObj, id, mode, openErased, ViewportTableClass());
    }

    /// <summary>
    /// __native_dllmain_reason holds uint.MaxValue outside DllMain. During DllMain it holds the
    /// entry reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInDllMain()
    {
        return __native_dllmain_reason != uint.MaxValue;
    }

    /// <summary>
    /// Reason 1 is process attach.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInProcessAttach()
    {
        return __native_dllmain_reason == 1;
    }

    /// <summary>
    /// Reason 0 is process detach.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInProcessDetach()
    {
        return __native_dllmain_reason == 0;
    }

    /// <summary>
    /// Returns true outside DllMain, or inside it for any reason other than attach (1) and detach
    /// (0). For example, thread attach (2) counts as safe.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        return __native_dllmain_reason == uint.MaxValue || (__native_dllmain_reason != 1 && __native_dllmain_reason != 0);
    }

    /// <summary>
    /// Reports a second failure that happened while the first load failure was being handled, and
    /// keeps both exceptions.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// The handler is added to the uninitializer's list, which RegisterUnloadEvents fills during
    /// start-up.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe int gik(void* pmcookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Initialisation is needed when per-process setup exists and has not run, or when native setup
    /// exists, has not run and native start-up is still uninitialised. Because &amp;&amp; binds
    /// tighter than ||, the start-up check applies only to the native half.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        return (HasPerProcessInitialization() && !perProcessInitialized) || (HasNativeInitialization() && !nativeInitialized) && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDefaultDomainInitialized()
    {
        return defaultDomainInitialized;
    }

    /// <summary>
    /// These helpers clear two counters and one flag to their starting values.
    /// </summary>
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

    /// <summary>
    /// These helpers put each progress field back to NotStarted.
    /// </summary>
    internal static void git()
    {
        dvr = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void giu()
    {
        dvz = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void giv()
    {
        dwh = CrtImplementationDetails.Progress.State.NotStarted;
    }

    internal static void giw()
    {
        dvw = CrtImplementationDetails.Progress.State.NotStarted;
    }

    /// <summary>
    /// The failure message is recorded before the step runs, so a load error raised by
    /// InitializeDefaultAppDomainCore reports this stage.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* support)
    {
        SetLoadFailureMessage((NativeLoadState*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultAppDomainCore();
    }

    /// <summary>
    /// As with app domain setup, the stage message is set first, then OnModuleUnload is added as an
    /// unload handler.
    /// </summary>
    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
    {
        SetLoadFailureMessage((NativeLoadState*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(OnModuleUnload);
    }

    [System.Security.SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs the exit callbacks and clears the per-process flag. Native teardown through _cexit runs
    /// only if native start-up completed, and clearing nativeStartupDone afterwards stops a second
    /// call from repeating it. nativeInitialized is cleared last, and the method always returns 0.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe int UninitializeModule(void* pmcookie)
    {
        _exit_callback();
        perProcessInitialized = false;
        if (nativeStartupDone)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nativeStartupDone = false;
        }
        nativeInitialized = false;
        return 0;
    }
}
