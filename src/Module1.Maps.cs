/*
 * Holds the module's shared state and the behaviour of its database-resident classes. Two static
 * MapDatabase pointers select which map database Database returns, and the class descriptors held
 * in static fields are stamped into each wrapper-derived object by its constructor. Design objects
 * build a chain of nodes joined by lines, and a face seen along a view direction picks out the
 * nodes and lines inside it. The rest reads fields from the item attached to a container, draws
 * connector lugs and sets up text orienters from a text style record.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Allocated zeroed once and never reassigned, so customActive starts at 0 and only its
    /// contents change.
    /// </summary>
    internal static readonly MapDatabase* masterDatabase = (MapDatabase*)NativeMemory.AllocZeroed((nuint)sizeof(MapDatabase));
    /// <summary>
    /// Database returns whichever of master or custom is selected here; UseCustomDatabase and
    /// UseMainDatabase switch it.
    /// </summary>
    internal static MapDatabase* currentDatabase = masterDatabase;
    internal static int fromStretchReactor;
    /// <summary>
    /// These static class descriptors stay null until assigned; the constructors below copy them
    /// into each object's isA.
    /// </summary>
    internal static AcRxClass* mapsWrapperClass;
    internal static AcRxClass* mapsContainerClass;
    internal static AcRxClass* mapsDbArchiveClass;
    internal static AcRxClass* mapDesignObjClass;
    internal static AcRxClass* calvezaMapWrapperClass;

    // The host calls this on every message; on the init message the module registers its classes.
    internal static AcRx.AppRetCode acrxEntryPoint(AcRx.AppMsgCode msg, void* appId)
    {
        if (msg == AcRx.AppMsgCode.kInitAppMsg)
        {
            RegisterDesignObjClasses();
        }
        // Every other message is acknowledged with kRetOK without any work.
        return AcRx.AppRetCode.kRetOK;
    }

    internal static MapDatabase* MasterDatabase()
    {
        return masterDatabase;
    }

    internal static MapDatabase* Database()
    {
        return currentDatabase;
    }

    internal static void UseCustomDatabase(MapDatabase* db)
    {
        currentDatabase = db;
    }

    internal static void UseMainDatabase()
    {
        currentDatabase = masterDatabase;
    }

    /// <summary>
    /// The flag lives on the given database and is independent of which database is current.
    /// </summary>
    internal static int IsCustomDatabaseActive(MapDatabase* db)
    {
        return db->customActive;
    }

    internal static void SetCustomDatabaseActive(MapDatabase* db, int active)
    {
        db->customActive = active;
    }

    internal static MapsWrapper* ConstructMapsWrapper(MapsWrapper* wrapper, long data)
    {
        NativeMemory.Clear(wrapper, (nuint)sizeof(MapsWrapper));
        // The struct is cleared before ConstructEntity so any field it does not set, and the tail
        // of the declared size, starts at zero.
        ConstructEntity(&wrapper->entity, mapsWrapperClass);
        wrapper->data = data;
        return wrapper;
    }

    internal static MapsContainer* ConstructMapsContainer(MapsContainer* container, long item)
    {
        NativeMemory.Clear(container, (nuint)sizeof(MapsContainer));
        ConstructMapsWrapper(&container->wrapper, 0L);
        // Set after ConstructMapsWrapper so the container's class replaces the one the wrapper
        // construction used; MapDesignObj and CALVEZAMapWrapper follow the same order.
        container->wrapper.entity.obj.rx.isA = mapsContainerClass;
        // The item arrives as an address in a long; 0 leaves it null, which GetRealCLineOffsets
        // and ExpandNodesCore check for.
        container->item = (ItemStruct*)item;
        return container;
    }

    internal static void DestroyMapsContainer(MapsContainer* container)
    {
        // Only the entity part is torn down; the ItemStruct that item points to is not released
        // here.
        DestroyEntity((AcDbEntity*)container);
    }

    internal static MapsDbArchive* ConstructMapsDbArchive(MapsDbArchive* archive, long data)
    {
        NativeMemory.Clear(archive, (nuint)sizeof(MapsDbArchive));
        ConstructObject(&archive->obj, mapsDbArchiveClass);
        archive->data = data;
        return archive;
    }

    internal static MapDesignObj* ConstructMapDesignObj(MapDesignObj* mapObj)
    {
        NativeMemory.Clear(mapObj, (nuint)sizeof(MapDesignObj));
        ConstructMapsWrapper(&mapObj->wrapper, 0L);
        mapObj->wrapper.entity.obj.rx.isA = mapDesignObjClass;
        return mapObj;
    }

    internal static DesignObj* GetDesignObj(MapDesignObj* mapObj)
    {
        // The pointer is into the object itself, so it is valid only while the object is.
        return &mapObj->design;
    }

    internal static CALVEZAMapWrapper* ConstructCalvezaMapWrapper(CALVEZAMapWrapper* wrapper)
    {
        NativeMemory.Clear(wrapper, (nuint)sizeof(CALVEZAMapWrapper));
        ConstructMapsWrapper(&wrapper->wrapper, 0L);
        wrapper->wrapper.entity.obj.rx.isA = calvezaMapWrapperClass;
        return wrapper;
    }

    internal static Acad.ErrorStatus WrapperDwgInFields(MapsWrapper* wrapper, AcDbDwgFiler* filer)
    {
        // Reading fields in changes the object, so it must be open for write; writing out only
        // needs read access.
        AssertWriteEnabled((AcDbObject*)wrapper, 1, 1);
        return EntityDwgInFields((AcDbEntity*)wrapper, filer);
    }

    internal static Acad.ErrorStatus WrapperDwgOutFields(MapsWrapper* wrapper, AcDbDwgFiler* filer)
    {
        AssertReadEnabled((AcDbObject*)wrapper);
        return EntityDwgOutFields((AcDbEntity*)wrapper, filer);
    }

    // Adds the node at the end, after the previous node when its position is relative, and a line to it.
    internal static int InsertNodeCore(DesignObj* design, LineNode* newNode, int nodePosIsAbs)
    {
        int count = design->nodes.count;
        // The new node is copied so the caller's struct is not changed, and previous is read
        // before ListAdd, which can reallocate the node buffer.
        LineNode node = *newNode;
        if (nodePosIsAbs == 0 && count > 0)
        {
            Point3D* previous = &((LineNode*)ListAt(&design->nodes, count - 1, sizeof(LineNode)))->position;
            // With a last node at (1, 1, 0) and a relative new node (2, 0, 0) the stored position
            // is (3, 1, 0); a relative first node is stored as given.
            node.position.x += previous->x;
            node.position.y += previous->y;
            node.position.z += previous->z;
        }
        *(LineNode*)ListAdd(&design->nodes, sizeof(LineNode)) = node;
        if (count > 0)
        {
            // The line joins the previous last node to the new one, so nodes added in turn form
            // one chain.
            MultiDynArrayLine* line = (MultiDynArrayLine*)ListAdd(&design->lines, sizeof(MultiDynArrayLine));
            line->startNode = count - 1;
            line->endNode = count;
            line->flags = 0;
        }
        return design->nodes.count;
    }

    internal static void AddNodesCore(DesignObj* design, Point3DHolder* points, int reserved1, int reserved2)
    {
        // Every point is added as an absolute node; n points into an empty design give n nodes and
        // n − 1 lines.
        for (int i = 0; i < points->list.count; i++)
        {
            LineNode node = new LineNode { position = *GetPoint3DAt(points, i) };
            InsertNodeCore(design, &node, 1);
        }
    }

    // Whether the point lies inside the face when both are seen along viewDir: both are projected on
    // u = n x a, a the axis least along n, and v = n x u.
    internal static bool InsideFace(Face3D* face, Point3D* viewDir, Point3D* point)
    {
        Point3D n = *viewDir;
        // u is perpendicular to n since u·n is zero in both branches; for n = (0, 0, 1) this gives
        // u = (0, 1, 0) and v = (−1, 0, 0).
        Point3D u = Math.Abs(n.x) <= Math.Abs(n.y) ? new Point3D { y = n.z, z = -n.y } : new Point3D { x = -n.z, z = n.x };
        Point3D v = new Point3D { x = n.y * u.z - n.z * u.y, y = n.z * u.x - n.x * u.z, z = n.x * u.y - n.y * u.x };
        // p0 to p3 are consecutive fields, so the corners are walked as an array and must be given
        // in order around the outline.
        Point3D* corners = &face->p0;
        double px = Dot(point, &u), py = Dot(point, &v);
        bool inside = false;
        // Even-odd crossing test: j starts at 3 so the first edge is p3 to p0, and each edge that
        // crosses the point's height to its right flips inside. An edge with yi equal to yj fails
        // the first test, so the division never sees zero; a zero viewDir makes every projection
        // zero and the result false.
        for (int i = 0, j = 3; i < 4; j = i++)
        {
            double xi = Dot(corners + i, &u), yi = Dot(corners + i, &v), xj = Dot(corners + j, &u), yj = Dot(corners + j, &v);
            if ((yi > py) != (yj > py) && px < (xj - xi) * (py - yi) / (yj - yi) + xi)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    internal static double Dot(Point3D* a, Point3D* b)
    {
        return a->x * b->x + a->y * b->y + a->z * b->z;
    }

    internal static bool NodeInsideFace(DesignObj* design, int node, Face3D* face, Point3D* viewDir)
    {
        return InsideFace(face, viewDir, &((LineNode*)ListAt(&design->nodes, node, sizeof(LineNode)))->position);
    }

    internal static int FindNodesInFaceCore(DesignObj* design, Face3D* face, Point3D* viewDir, IntPointerHolder* nodeIndexes)
    {
        // Matching indexes are appended to nodeIndexes without clearing it; the return counts only
        // those found in this call.
        int found = 0;
        for (int i = 0; i < design->nodes.count; i++)
        {
            if (NodeInsideFace(design, i, face, viewDir))
            {
                *(int*)ListAdd(nodeIndexes, sizeof(int)) = i;
                found++;
            }
        }
        return found;
    }

    internal static int FindLinesInFaceCore(DesignObj* design, Face3D* face, Point3D* viewDir, IntPointerHolder* lineIndexes)
    {
        int found = 0;
        for (int i = 0; i < design->lines.list.count; i++)
        {
            MultiDynArrayLine* line = GetLineAt(&design->lines, i);
            // A line counts only when both of its end nodes lie inside the face.
            if (NodeInsideFace(design, line->startNode, face, viewDir) && NodeInsideFace(design, line->endNode, face, viewDir))
            {
                *(int*)ListAdd(lineIndexes, sizeof(int)) = i;
                found++;
            }
        }
        return found;
    }

    internal static ItemStruct* GetItemStruct(MapsContainer* container, int resolve)
    {
        return container->item;
    }

    internal static int ItemIsCoupler(ItemStruct* item)
    {
        return item->isCoupler;
    }

    internal static int ItemIsKindA(ItemStruct* item)
    {
        return item->isKindA;
    }

    internal static int ItemIsKindB(ItemStruct* item)
    {
        return item->isKindB;
    }

    internal static int ItemIsStraight(ItemStruct* item)
    {
        return item->isStraight;
    }

    internal static int ItemIsFlex(ItemStruct* item, int checkcLine)
    {
        return item->isFlex;
    }

    internal static double GetItemMeasureACore(ItemStruct* item)
    {
        return item->measureA;
    }

    internal static double GetItemMeasureBCore(ItemStruct* item)
    {
        return item->measureB;
    }

    internal static void GetItemEndIndices(ItemStruct* item, int* startIndex, int* endIndex)
    {
        *startIndex = item->startIndex;
        *endIndex = item->endIndex;
    }

    internal static ConnDef* GetItemConnectorDef(ItemStruct* item, int atEnd, int metalOnly)
    {
        ConnDef* def = atEnd == 0 ? item->startConnector : item->endConnector;
        // atEnd 0 picks the start connector; with metalOnly non-zero a connector whose metal is 0
        // gives null, and a null connector stays null.
        return metalOnly != 0 && def != null && def->metal == 0 ? null : def;
    }

    /// <summary>
    /// endindex must be 0 or 1, the two slots of the fixed arrays.
    /// </summary>
    internal static void GetItemNominalSize(ItemStruct* item, int endindex, double* nomwidth, double* nomDepth)
    {
        *nomwidth = item->nomWidth[endindex];
        *nomDepth = item->nomDepth[endindex];
    }

    internal static int GetRealCLineOffsets(MapsContainer* container, double* offwidth, double* offdepth)
    {
        ItemStruct* item = GetItemStruct(container, 1);
        // Without an item the outputs are left untouched and 0 is returned.
        if (item == null)
        {
            return 0;
        }
        *offwidth = item->cLineOffsetWidth;
        *offdepth = item->cLineOffsetDepth;
        return 1;
    }

    // Adds the item's nodes to the expansion.
    internal static void ExpandNodesCore(ExpansionHolder* a, MapsContainer* container, int node, long flags)
    {
        ItemStruct* item = GetItemStruct(container, 1);
        if (item != null)
        {
            for (int i = 0; i < item->nodes.list.count; i++)
            {
                *(Point3D*)ListAdd(a, sizeof(Point3D)) = *GetPoint3DListItem(&item->nodes, i);
            }
        }
    }

    internal static DuctEndInfo* ConstructDuctEndInfo(DuctEndInfo* info, long item, uint flags, int atEnd)
    {
        // Position, width and depth stay zero until the caller sets them.
        NativeMemory.Clear(info, (nuint)sizeof(DuctEndInfo));
        info->item = item;
        info->flags = flags;
        info->atEnd = atEnd;
        return info;
    }

    // These own nothing, so there is nothing to release.
    internal static void DestroyConnBase(ConnBase* a)
    {
    }

    internal static void DestroyDuctEndInfo(DuctEndInfo* a)
    {
    }

    internal static void DestroyFace3D(Face3D* a)
    {
    }

    internal static void DestroyRect3D(Rect3D* a)
    {
    }

    internal static void DestroyLineInfo(LineInfo* a)
    {
    }

    internal static void DestroyCentreLine(CentreLine* a)
    {
    }

    internal static void DestroyCadSplitters(CadSplitters* a)
    {
    }

    internal static void DestroyPoint3D(Point3D* a)
    {
    }

    internal static void PrepareVictaulicLug(VictaulicLug* lug, DuctEndInfo* info)
    {
        lug->centre = info->position;
        lug->halfWidth = info->width / 2;
        lug->halfDepth = info->depth / 2;
    }

    // Side 0 is the lug's edge on the left of its centre, side 1 the one on the right.
    internal static void DrawVictaulicLugSide(VictaulicLug* lug, AcGiCommonDraw* draw, int side)
    {
        // Each side is a segment parallel to y at x offset by half the width; centre (10, 5, 0),
        // width 4 and depth 2 give side 1 from (12, 4, 0) to (12, 6, 0).
        double x = lug->centre.x + (side == 0 ? -lug->halfWidth : lug->halfWidth);
        AcGePoint3d* points = stackalloc AcGePoint3d[2];
        points[0] = new AcGePoint3d { x = x, y = lug->centre.y - lug->halfDepth, z = lug->centre.z };
        points[1] = new AcGePoint3d { x = x, y = lug->centre.y + lug->halfDepth, z = lug->centre.z };
        DrawPolyline(draw, 2, points);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetTextStyleCore(TextOrienter* orienter, AcGiTextStyle* style, AcDbObjectId styleId, double height)
    {
        AcDbTextStyleTableRecord* record;
        // If the record cannot be opened, false is returned and neither the style nor the orienter
        // changes.
        if (OpenTextStyleTableRecord(&record, styleId, AcDb.OpenMode.kForRead, false) != Acad.ErrorStatus.eOk)
        {
            return false;
        }
        AcGiTextStyleData* data = WritableTextStyle(style);
        data->textSize = height;
        data->xScale = record->xScale;
        // The file name field is copied as a fixed block of 128 bytes.
        Buffer.MemoryCopy(record->fileName, data->fileName, 128, 128);
        // The record is closed once its values are copied and before the style is assigned to the
        // orienter.
        CloseObject((AcDbObject*)record);
        AssignTextStyle(&orienter->style, style);
        orienter->height = height;
        return true;
    }

    internal static void UpdateWidthFactor(TextOrienter* orienter)
    {
        // UpdateCharWidth uses this value, so call this first after the style changes.
        orienter->widthFactor = orienter->style.parameter.shared.data->xScale;
    }

    internal static void UpdateCharWidth(TextOrienter* orienter)
    {
        // Height 2.5 with a width factor of 0.8 gives a character width of 2.0.
        orienter->charWidth = orienter->height * orienter->widthFactor;
    }

    internal static void CopyLinearGroupInfo(LinearGroupInfo* target, LinearGroupInfo* other)
    {
        *target = *other;
    }
}
