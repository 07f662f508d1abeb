// A plain stand-in for the CAD host's API that the module calls (AcDb, AcGe, AcGi, AcRx, Acad): ids and
// stubs, runtime classes, a drawing database with the records a new drawing has, object and entity bases,
// DXF/DWG filers, a draw context that records what is drawn, and the host's arrays. It is not the host.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Acad
{
    /// <summary>
    /// Imitates the host API that the module calls. Runtime classes are kept in a name dictionary,
    /// and each class links to its parent for kind checks. Objects are reached through stubs that
    /// AddToDatabase creates with rising handles. A database built by CreateDatabase must be passed
    /// to SetWorkingDatabase before text style lookups work. Arrays grow through the module's own
    /// copy and free members, and filers write into plain byte buffers. Its behaviour is simplified
    /// and shows nothing about how the host itself works.
    /// </summary>
    internal enum ErrorStatus { eOk, eNotApplicable, eNullObjectId, eWrongObjectType, eWasErased, eKeyNotFound, eDuplicateKey, eFileNotFound, eBadDxfSequence, eEndOfFile }
}

namespace AcDb
{
    internal enum OpenMode { kForRead, kForWrite, kForNotify }
    internal enum Intersect { kOnBothOperands, kExtendThis, kExtendArg, kExtendBoth }
    internal enum Planarity { kNonPlanar, kPlanar, kLinear }
}

namespace AcRx
{
    internal enum AppMsgCode { kNullMsg, kInitAppMsg, kUnloadAppMsg }
    internal enum AppRetCode { kRetOK, kRetError }
}

internal unsafe struct AcDbStub { internal AcDbObject* obj; internal ulong handle; internal int erased; }
internal unsafe struct AcDbObjectId { internal AcDbStub* stub; }
internal unsafe struct AcDbHardPointerId { internal AcDbStub* stub; }
internal struct AcDbHandle { internal ulong value; }
internal unsafe struct AcRxClass { internal AcRxClass* parent; internal delegate*<AcRxObject*> create; }
internal unsafe struct AcRxObject { internal AcRxClass* isA; }
internal unsafe struct AcDbObject { internal AcRxObject rx; internal AcDbStub* stub; internal AcDbDatabase* database; internal int openedFor; internal int modified; }
internal struct AcCmEntityColor { internal int value; }
internal struct AcCmTransparency { internal int value; }
internal struct AcDbEntity { internal AcDbObject obj; internal AcCmEntityColor color; internal int graphicsModified; internal AcDbObjectId layerId; internal AcDbObjectId linetypeId; internal AcGePoint3d position; }
internal struct AcDbDatabase { internal AcDbObjectId blockTable, layerTable, linetypeTable, textStyleTable, viewportTable, modelLayout, paperSpaceViewport; internal ulong nextHandle; }
internal struct AcDbSymbolTable { internal AcDbObject obj; internal ObjectIdArray records; }
internal struct AcDbLinetypeTable { internal AcDbSymbolTable table; }
internal struct AcDbViewportTable { internal AcDbSymbolTable table; }
internal unsafe struct AcDbSymbolTableRecord { internal AcDbObject obj; internal fixed char name[64]; }
internal struct AcDbBlockTableRecord { internal AcDbSymbolTableRecord rec; }
internal struct AcDbLayerTableRecord { internal AcDbSymbolTableRecord rec; }
internal struct AcDbViewportTableRecord { internal AcDbSymbolTableRecord rec; }
internal unsafe struct AcDbTextStyleTableRecord { internal AcDbSymbolTableRecord rec; internal double textSize; internal double xScale; internal fixed char fileName[64]; }
internal struct AcDbLinetypeTableRecord { internal AcDbSymbolTableRecord rec; internal int numDashes; internal double patternLength; }
internal struct AcDbViewport { internal AcDbEntity entity; }
internal unsafe struct AcDbLayout { internal AcDbObject obj; internal fixed char name[64]; }
internal struct AcDbDimension { internal AcDbEntity entity; }
internal unsafe struct AcDbDimData { internal AcDbDimension* dimension; }
internal struct AcDbGripData { internal AcGePoint3d point; }
internal struct AcDbExtents { internal AcGePoint3d min, max; }
internal unsafe struct AcDbDwgFiler { internal byte* data; internal int length, capacity, position; }
internal unsafe struct AcDbDxfFiler { internal byte* data; internal int length, capacity, position; }
internal struct AcDbSymbolUtilities { internal struct Services { internal int version; } }

internal struct AcGePoint2d { internal double x, y; }
internal struct AcGePoint3d { internal double x, y, z; }
internal struct AcGeVector3d { internal double x, y, z; }
internal unsafe struct AcGeMatrix3d { internal fixed double entry[16]; }
internal struct AcGePlane { internal AcGePoint3d origin; internal AcGeVector3d normal; }

internal struct AcGiDrawable { internal enum DrawableType { kGeometry } }
internal struct AcGiCommonDraw { internal Point3dArray vertices; internal IndexList polylineSizes; }
internal struct AcGiWorldDraw { internal AcGiCommonDraw draw; }
internal struct AcGiViewportDraw { internal AcGiCommonDraw draw; }
internal struct AcGiDrawableTraits { internal AcCmEntityColor color; internal AcDbObjectId layerId; internal AcDbObjectId linetypeId; }
internal unsafe struct AcGiTextStyleData { internal int references; internal double textSize; internal double xScale; internal fixed char fileName[64]; }
internal unsafe struct AcRxCopyOnWriteObject { internal AcGiTextStyleData* data; }
internal struct AcGiParameter { internal AcRxCopyOnWriteObject shared; }
internal struct AcGiTextStyle { internal AcGiParameter parameter; }

internal unsafe struct Point3dArray { internal AcGePoint3d* buffer; internal int physicalLength, logicalLength, growLength; }
internal unsafe struct Point2dArray { internal AcGePoint2d* buffer; internal int physicalLength, logicalLength, growLength; }
internal unsafe struct ObjectIdArray { internal AcDbObjectId* buffer; internal int physicalLength, logicalLength, growLength; }
internal unsafe struct IndexList { internal int* buffer; internal int physicalLength, logicalLength, growLength; }
internal unsafe struct NativeArray { internal void** buffer; internal int physicalLength, logicalLength, growLength; }
internal unsafe struct GripBuffer { internal AcDbGripData** buffer; internal int physicalLength, logicalLength, growLength; }

internal unsafe partial class Module1
{
    internal static readonly System.Collections.Generic.Dictionary<string, IntPtr> classDictionary = new System.Collections.Generic.Dictionary<string, IntPtr>();
    internal static readonly AcRxClass* objectClass = newAcRxClass("AcDbObject", null, null);
    internal static readonly AcRxClass* entityClass = newAcRxClass("AcDbEntity", "AcDbObject", null);
    internal static readonly AcRxClass* symbolTableClass = newAcRxClass("AcDbSymbolTable", "AcDbObject", null);
    internal static readonly AcRxClass* linetypeTableClass = newAcRxClass("AcDbLinetypeTable", "AcDbSymbolTable", null);
    internal static readonly AcRxClass* viewportTableClass = newAcRxClass("AcDbViewportTable", "AcDbSymbolTable", null);
    internal static readonly AcRxClass* recordClass = newAcRxClass("AcDbSymbolTableRecord", "AcDbObject", null);
    internal static readonly AcRxClass* blockRecordClass = newAcRxClass("AcDbBlockTableRecord", "AcDbSymbolTableRecord", null);
    internal static readonly AcRxClass* layerRecordClass = newAcRxClass("AcDbLayerTableRecord", "AcDbSymbolTableRecord", null);
    internal static readonly AcRxClass* linetypeRecordClass = newAcRxClass("AcDbLinetypeTableRecord", "AcDbSymbolTableRecord", null);
    internal static readonly AcRxClass* textStyleRecordClass = newAcRxClass("AcDbTextStyleTableRecord", "AcDbSymbolTableRecord", null);
    internal static readonly AcRxClass* viewportRecordClass = newAcRxClass("AcDbViewportTableRecord", "AcDbSymbolTableRecord", null);
    internal static readonly AcRxClass* viewportClass = newAcRxClass("AcDbViewport", "AcDbEntity", null);
    internal static readonly AcRxClass* layoutClass = newAcRxClass("AcDbLayout", "AcDbObject", null);
    internal static readonly AcDbSymbolUtilities.Services* symbolUtilities = (AcDbSymbolUtilities.Services*)AllocateObject((ulong)sizeof(AcDbSymbolUtilities.Services));
    internal static AcDbDatabase* workingDatabase;

    internal static AcRxClass* BlockTableRecordClass()
    {
        return blockRecordClass;
    }

    internal static AcRxClass* ViewportClass()
    {
        return viewportClass;
    }

    internal static AcRxClass* ViewportTableRecordClass()
    {
        return viewportRecordClass;
    }

    internal static AcRxClass* TextStyleTableRecordClass()
    {
        return textStyleRecordClass;
    }

    internal static AcRxClass* SymbolTableRecordClass()
    {
        return recordClass;
    }

    internal static AcRxClass* LayerTableRecordClass()
    {
        return layerRecordClass;
    }

    internal static AcRxClass* LayoutClass()
    {
        return layoutClass;
    }

    internal static AcRxClass* ViewportTableClass()
    {
        return viewportTableClass;
    }

    internal static AcDbSymbolUtilities.Services* SymbolUtilitiesServices()
    {
        return symbolUtilities;
    }

    // Registers a runtime class under its name; registering a name again gives the class it already has.
    internal static AcRxClass* newAcRxClass(string name, string parentName, delegate*<AcRxObject*> create)
    {
        if (classDictionary.TryGetValue(name, out IntPtr known))
        {
            return (AcRxClass*)known;
        }
        AcRxClass* cls = (AcRxClass*)AllocateObject((ulong)sizeof(AcRxClass));
        cls->parent = parentName == null ? null : acrxFindClass(parentName);
        cls->create = create;
        classDictionary[name] = (IntPtr)cls;
        return cls;
    }

    internal static AcRxClass* acrxFindClass(string name)
    {
        return classDictionary.TryGetValue(name, out IntPtr cls) ? (AcRxClass*)cls : null;
    }

    internal static AcRxObject* acrxCreateObject(string name)
    {
        AcRxClass* cls = acrxFindClass(name);
        return cls == null || cls->create == null ? null : cls->create();
    }

    internal static bool IsKindOf(AcRxObject* obj, AcRxClass* cls)
    {
        for (AcRxClass* c = obj->isA; c != null; c = c->parent)
        {
            if (c == cls)
            {
                return true;
            }
        }
        return false;
    }

    internal static void* AllocateObject(ulong size)
    {
        return NativeMemory.AllocZeroed((nuint)size);
    }

    internal static void FreeObject(void* p)
    {
        NativeMemory.Free(p);
    }

    internal static AcDbObject* ConstructObject(AcDbObject* obj, AcRxClass* cls)
    {
        NativeMemory.Clear(obj, (nuint)sizeof(AcDbObject));
        obj->rx.isA = cls;
        // A new object is open for write until it is closed.
        obj->openedFor = (int)AcDb.OpenMode.kForWrite + 1;
        return obj;
    }

    internal static AcDbEntity* ConstructEntity(AcDbEntity* ent, AcRxClass* cls)
    {
        ConstructObject((AcDbObject*)ent, cls);
        NativeMemory.Clear((byte*)ent + sizeof(AcDbObject), (nuint)(sizeof(AcDbEntity) - sizeof(AcDbObject)));
        return ent;
    }

    internal static void DestroyObject(AcDbObject* obj)
    {
        if (obj->stub != null)
        {
            obj->stub->obj = null;
        }
        obj->openedFor = 0;
    }

    internal static void CloseObject(AcDbObject* obj)
    {
        obj->openedFor = 0;
    }

    internal static void AssertReadEnabled(AcDbObject* obj)
    {
        if (obj->openedFor == 0)
        {
            throw new InvalidOperationException("eNotOpenForRead");
        }
    }

    /// <summary>
    /// The autoUndo argument is ignored, so no undo state is recorded; in the host, autoUndo makes
    /// the object file its state for undo before it changes.
    /// </summary>
    internal static void AssertWriteEnabled(AcDbObject* obj, int autoUndo, int recordModified)
    {
        if (obj->openedFor != (int)AcDb.OpenMode.kForWrite + 1)
        {
            throw new InvalidOperationException("eNotOpenForWrite");
        }
        if (recordModified != 0)
        {
            obj->modified = 1;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool c5ObjIdIsEqualTo(AcDbStub* a, AcDbStub* b)
    {
        return a == b;
    }

    /// <summary>
    /// The object's current open state is never checked, so an object already open for write can be
    /// opened again, which the host refuses. A class mismatch gives eWrongObjectType here, where
    /// the host reports eNotThatKindOfClass.
    /// </summary>
    internal static Acad.ErrorStatus acdbOpenObject(AcDbObject** pObj, AcDbObjectId id, AcDb.OpenMode mode, [MarshalAs(UnmanagedType.U1)] bool openErased, AcRxClass* cls)
    {
        *pObj = null;
        if (id.stub == null || id.stub->obj == null)
        {
            return Acad.ErrorStatus.eNullObjectId;
        }
        if (id.stub->erased != 0 && !openErased)
        {
            return Acad.ErrorStatus.eWasErased;
        }
        if (!IsKindOf((AcRxObject*)id.stub->obj, cls))
        {
            return Acad.ErrorStatus.eWrongObjectType;
        }
        id.stub->obj->openedFor = (int)mode + 1;
        *pObj = id.stub->obj;
        return Acad.ErrorStatus.eOk;
    }

    // Gives the object an id and a handle in the database.
    internal static AcDbObjectId AddToDatabase(AcDbDatabase* db, AcDbObject* obj)
    {
        AcDbStub* stub = (AcDbStub*)AllocateObject((ulong)sizeof(AcDbStub));
        stub->obj = obj;
        stub->handle = ++db->nextHandle;
        obj->stub = stub;
        obj->database = db;
        return new AcDbObjectId { stub = stub };
    }

    internal static AcDbObjectId AddNewObject(AcDbDatabase* db, AcRxClass* cls, int size)
    {
        AcDbObject* obj = (AcDbObject*)AllocateObject((ulong)size);
        ConstructObject(obj, cls);
        CloseObject(obj);
        return AddToDatabase(db, obj);
    }

    internal static AcDbObjectId AddRecord(AcDbDatabase* db, AcDbObjectId table, AcRxClass* cls, int size, string name)
    {
        AcDbObjectId id = AddNewObject(db, cls, size);
        SetName(((AcDbSymbolTableRecord*)id.stub->obj)->name, name);
        AppendObjectId(&((AcDbSymbolTable*)table.stub->obj)->records, &id);
        return id;
    }

    internal static void SetName(char* dest, string name)
    {
        int n = Math.Min(name.Length, 63);
        for (int i = 0; i < n; i++)
        {
            dest[i] = name[i];
        }
        dest[n] = '\0';
    }

    // A new drawing: its tables and the standard records, each with an id.
    internal static AcDbDatabase* CreateDatabase()
    {
        AcDbDatabase* db = (AcDbDatabase*)AllocateObject((ulong)sizeof(AcDbDatabase));
        db->blockTable = AddNewObject(db, symbolTableClass, sizeof(AcDbSymbolTable));
        db->layerTable = AddNewObject(db, symbolTableClass, sizeof(AcDbSymbolTable));
        db->linetypeTable = AddNewObject(db, linetypeTableClass, sizeof(AcDbLinetypeTable));
        db->textStyleTable = AddNewObject(db, symbolTableClass, sizeof(AcDbSymbolTable));
        db->viewportTable = AddNewObject(db, viewportTableClass, sizeof(AcDbViewportTable));
        AddRecord(db, db->blockTable, blockRecordClass, sizeof(AcDbBlockTableRecord), "*Model_Space");
        AddRecord(db, db->blockTable, blockRecordClass, sizeof(AcDbBlockTableRecord), "*Paper_Space");
        AddRecord(db, db->layerTable, layerRecordClass, sizeof(AcDbLayerTableRecord), "0");
        foreach (string name in new[] { "ByBlock", "ByLayer", "Continuous" })
        {
            AddRecord(db, db->linetypeTable, linetypeRecordClass, sizeof(AcDbLinetypeTableRecord), name);
        }
        AcDbObjectId style = AddRecord(db, db->textStyleTable, textStyleRecordClass, sizeof(AcDbTextStyleTableRecord), "Standard");
        AcDbTextStyleTableRecord* record = (AcDbTextStyleTableRecord*)style.stub->obj;
        record->xScale = 1.0;
        SetName(record->fileName, "txt");
        AddRecord(db, db->viewportTable, viewportRecordClass, sizeof(AcDbViewportTableRecord), "*Active");
        db->paperSpaceViewport = AddNewObject(db, viewportClass, sizeof(AcDbViewport));
        db->modelLayout = AddNewObject(db, layoutClass, sizeof(AcDbLayout));
        SetName(((AcDbLayout*)db->modelLayout.stub->obj)->name, "Model");
        return db;
    }

    internal static void SetWorkingDatabase(AcDbDatabase* db)
    {
        workingDatabase = db;
    }

    // The id of the table's record of that name, or the null id.
    internal static AcDbObjectId FindRecord(AcDbObjectId table, string name)
    {
        ObjectIdArray* records = &((AcDbSymbolTable*)table.stub->obj)->records;
        for (int i = 0; i < records->logicalLength; i++)
        {
            AcDbObjectId id = records->buffer[i];
            if (string.Equals(new string(((AcDbSymbolTableRecord*)id.stub->obj)->name), name, StringComparison.OrdinalIgnoreCase))
            {
                return id;
            }
        }
        return default;
    }

    internal static Acad.ErrorStatus GetLinetypeTable(AcDbDatabase* db, AcDbLinetypeTable** pTable, AcDb.OpenMode mode)
    {
        return acdbOpenObject((AcDbObject**)pTable, db->linetypeTable, mode, false, linetypeTableClass);
    }

    internal static Acad.ErrorStatus GetViewportTable(AcDbDatabase* db, AcDbViewportTable** pTable, AcDb.OpenMode mode)
    {
        return acdbOpenObject((AcDbObject**)pTable, db->viewportTable, mode, false, viewportTableClass);
    }

    // Reads a .lin file: "*NAME,description" followed by its pattern line "A,dash,dash,..."; a complex
    // element in brackets ("[...]") is not a dash.
    internal static Acad.ErrorStatus LoadLineTypeFile(AcDbDatabase* db, char* pLtype, char* fileName)
    {
        string name = new string(pLtype);
        string path = new string(fileName);
        if (!File.Exists(path))
        {
            return Acad.ErrorStatus.eFileNotFound;
        }
        if (FindRecord(db->linetypeTable, name).stub != null)
        {
            return Acad.ErrorStatus.eDuplicateKey;
        }
        string[] lines = File.ReadAllLines(path);
        for (int i = 0; i + 1 < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (!line.StartsWith('*') || !string.Equals(line.Substring(1).Split(',')[0].Trim(), name, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            string[] pattern = Regex.Replace(lines[i + 1], @"\[[^\]]*\]", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            AcDbObjectId id = AddRecord(db, db->linetypeTable, linetypeRecordClass, sizeof(AcDbLinetypeTableRecord), name);
            AcDbLinetypeTableRecord* record = (AcDbLinetypeTableRecord*)id.stub->obj;
            for (int k = 1; k < pattern.Length; k++)
            {
                record->numDashes++;
                record->patternLength += Math.Abs(double.Parse(pattern[k], System.Globalization.CultureInfo.InvariantCulture));
            }
            return Acad.ErrorStatus.eOk;
        }
        return Acad.ErrorStatus.eKeyNotFound;
    }

    internal static AcGiTextStyleData* WritableTextStyle(AcGiTextStyle* style)
    {
        AcGiTextStyleData* data = style->parameter.shared.data;
        if (data == null || data->references > 1)
        {
            AcGiTextStyleData* copy = (AcGiTextStyleData*)AllocateObject((ulong)sizeof(AcGiTextStyleData));
            if (data != null)
            {
                *copy = *data;
                data->references--;
            }
            copy->references = 1;
            style->parameter.shared.data = data = copy;
        }
        return data;
    }

    internal static Acad.ErrorStatus fromAcDbTextStyle(AcGiTextStyle* style, char* styleName)
    {
        AcDbObjectId id = FindRecord(workingDatabase->textStyleTable, new string(styleName));
        if (id.stub == null)
        {
            return Acad.ErrorStatus.eKeyNotFound;
        }
        AcDbTextStyleTableRecord* record = (AcDbTextStyleTableRecord*)id.stub->obj;
        AcGiTextStyleData* data = WritableTextStyle(style);
        data->textSize = record->textSize;
        data->xScale = record->xScale;
        SetName(data->fileName, new string(record->fileName));
        return Acad.ErrorStatus.eOk;
    }

    internal static void AssignParameter(AcGiParameter* target, AcGiParameter* source)
    {
        if (target->shared.data == source->shared.data)
        {
            return;
        }
        ReleaseCopyOnWrite(&target->shared);
        target->shared.data = source->shared.data;
        if (target->shared.data != null)
        {
            target->shared.data->references++;
        }
    }

    internal static void ReleaseCopyOnWrite(AcRxCopyOnWriteObject* obj)
    {
        if (obj->data != null && --obj->data->references == 0)
        {
            NativeMemory.Free(obj->data);
        }
        obj->data = null;
    }

    internal static void CopyPoint(AcGePoint3d* target, AcGePoint3d* source)
    {
        *target = *source;
    }

    // The host's arrays grow through the module's own copy and free members.
    internal static void AppendPoint(Point3dArray* a, AcGePoint3d* point)
    {
        if (a->logicalLength == a->physicalLength)
        {
            int length = a->physicalLength + Math.Max(a->growLength, 8);
            AcGePoint3d* buffer = (AcGePoint3d*)@new((ulong)length * (ulong)sizeof(AcGePoint3d));
            CopyPoints(buffer, (ulong)length, a->buffer, (ulong)a->logicalLength, true, false);
            FreePoint3dArrayBuffer(a, a->buffer, (ulong)a->physicalLength);
            a->buffer = buffer;
            a->physicalLength = length;
        }
        a->buffer[a->logicalLength++] = *point;
    }

    internal static void AppendObjectId(ObjectIdArray* a, AcDbObjectId* id)
    {
        if (a->logicalLength == a->physicalLength)
        {
            int length = a->physicalLength + Math.Max(a->growLength, 8);
            AcDbObjectId* buffer = (AcDbObjectId*)@new((ulong)length * (ulong)sizeof(AcDbObjectId));
            CopyObjectIds(buffer, (ulong)length, a->buffer, (ulong)a->logicalLength, true, false);
            FreeObjectIdArrayBuffer(a, a->buffer, (ulong)a->physicalLength);
            a->buffer = buffer;
            a->physicalLength = length;
        }
        a->buffer[a->logicalLength++] = *id;
    }

    internal static void AppendIndex(IndexList* a, int value)
    {
        if (a->logicalLength == a->physicalLength)
        {
            int length = a->physicalLength + Math.Max(a->growLength, 8);
            int* buffer = (int*)@new((ulong)length * sizeof(int));
            CopyInts(buffer, (ulong)length, a->buffer, (ulong)a->logicalLength, true, false);
            FreeIndexListBuffer(a, a->buffer, (ulong)a->physicalLength);
            a->buffer = buffer;
            a->physicalLength = length;
        }
        a->buffer[a->logicalLength++] = value;
    }

    internal static int FindObjectId(ObjectIdArray* ids, AcDbObjectId* value, int start)
    {
        for (int i = start; i < ids->logicalLength; i++)
        {
            if (ObjectIdsEqual(ids->buffer + i, value))
            {
                return i;
            }
        }
        return -1;
    }

    internal static void DestroyNativeArray(NativeArray* array)
    {
        FreePointerArrayBuffer(array, array->buffer, (ulong)array->physicalLength);
        array->buffer = null;
        array->physicalLength = array->logicalLength = 0;
    }

    internal static ObjectIdArray* ResetObjectIdArrayCore(ObjectIdArray* a, int length)
    {
        a->logicalLength = length;
        return a;
    }

    // The draw context keeps every polyline drawn on it: its vertices, and each polyline's vertex count.
    internal static void DrawPolyline(AcGiCommonDraw* draw, int count, AcGePoint3d* points)
    {
        for (int i = 0; i < count; i++)
        {
            AppendPoint(&draw->vertices, points + i);
        }
        AppendIndex(&draw->polylineSizes, count);
    }

    internal static void FilerWrite(AcDbDwgFiler* filer, void* value, int size)
    {
        if (filer->length + size > filer->capacity)
        {
            int capacity = Math.Max(filer->capacity * 2, filer->length + size + 64);
            filer->data = (byte*)NativeMemory.Realloc(filer->data, (nuint)capacity);
            filer->capacity = capacity;
        }
        Buffer.MemoryCopy(value, filer->data + filer->length, size, size);
        filer->length += size;
    }

    internal static bool FilerRead(AcDbDwgFiler* filer, void* value, int size)
    {
        if (filer->position + size > filer->length)
        {
            return false;
        }
        Buffer.MemoryCopy(filer->data + filer->position, value, size, size);
        filer->position += size;
        return true;
    }

    // A DXF item is its group code followed by an 8-byte value.
    internal static void DxfWrite(AcDbDxfFiler* filer, int code, void* value)
    {
        FilerWrite((AcDbDwgFiler*)filer, &code, sizeof(int));
        FilerWrite((AcDbDwgFiler*)filer, value, 8);
    }

    internal static Acad.ErrorStatus DxfRead(AcDbDxfFiler* filer, int code, void* value)
    {
        int found;
        int start = filer->position;
        if (!FilerRead((AcDbDwgFiler*)filer, &found, sizeof(int)))
        {
            return Acad.ErrorStatus.eEndOfFile;
        }
        if (found != code || !FilerRead((AcDbDwgFiler*)filer, value, 8))
        {
            filer->position = start;
            return Acad.ErrorStatus.eBadDxfSequence;
        }
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus ObjectDxfOutFields(AcDbObject* obj, AcDbDxfFiler* filer)
    {
        ulong handle = obj->stub == null ? 0 : obj->stub->handle;
        DxfWrite(filer, 5, &handle);
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus ObjectDxfInFields(AcDbObject* obj, AcDbDxfFiler* filer)
    {
        ulong handle;
        Acad.ErrorStatus es = DxfRead(filer, 5, &handle);
        if (es == Acad.ErrorStatus.eOk && obj->stub != null)
        {
            obj->stub->handle = handle;
        }
        return es;
    }

    internal static Acad.ErrorStatus EntityDxfOutFields(AcDbEntity* ent, AcDbDxfFiler* filer)
    {
        ObjectDxfOutFields((AcDbObject*)ent, filer);
        long color = ent->color.value;
        DxfWrite(filer, 62, &color);
        // Layer and linetype go out as raw object ids under codes 8 and 6, and every value as a
        // raw 8 bytes. The host's DXF output writes names under those codes, the handle as
        // hexadecimal text under code 5, and typed values throughout.
        DxfWrite(filer, 8, &ent->layerId);
        DxfWrite(filer, 6, &ent->linetypeId);
        DxfWrite(filer, 10, &ent->position.x);
        DxfWrite(filer, 20, &ent->position.y);
        DxfWrite(filer, 30, &ent->position.z);
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus EntityDxfInFields(AcDbEntity* ent, AcDbDxfFiler* filer)
    {
        long color;
        AcDbEntity read = *ent;
        Acad.ErrorStatus es = ObjectDxfInFields((AcDbObject*)ent, filer);
        if (es == Acad.ErrorStatus.eOk && (es = DxfRead(filer, 62, &color)) == Acad.ErrorStatus.eOk
            && (es = DxfRead(filer, 8, &read.layerId)) == Acad.ErrorStatus.eOk
            && (es = DxfRead(filer, 6, &read.linetypeId)) == Acad.ErrorStatus.eOk
            && (es = DxfRead(filer, 10, &read.position.x)) == Acad.ErrorStatus.eOk
            && (es = DxfRead(filer, 20, &read.position.y)) == Acad.ErrorStatus.eOk
            && (es = DxfRead(filer, 30, &read.position.z)) == Acad.ErrorStatus.eOk)
        {
            read.color.value = (int)color;
            *ent = read;
        }
        return es;
    }

    internal static Acad.ErrorStatus EntityDwgOutFields(AcDbEntity* ent, AcDbDwgFiler* filer)
    {
        ulong handle = ent->obj.stub == null ? 0 : ent->obj.stub->handle;
        FilerWrite(filer, &handle, sizeof(ulong));
        // The entity fields after the object header are copied as one raw block of memory, ids
        // included. The host's DWG filer writes each field through its own typed call instead.
        FilerWrite(filer, (byte*)ent + sizeof(AcDbObject), sizeof(AcDbEntity) - sizeof(AcDbObject));
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus EntityDwgInFields(AcDbEntity* ent, AcDbDwgFiler* filer)
    {
        ulong handle;
        AcDbEntity read = *ent;
        if (!FilerRead(filer, &handle, sizeof(ulong)) || !FilerRead(filer, (byte*)&read + sizeof(AcDbObject), sizeof(AcDbEntity) - sizeof(AcDbObject)))
        {
            return Acad.ErrorStatus.eEndOfFile;
        }
        if (ent->obj.stub != null)
        {
            ent->obj.stub->handle = handle;
        }
        *ent = read;
        return Acad.ErrorStatus.eOk;
    }

    internal static int EntityWorldDraw(AcDbObject* obj, AcGiWorldDraw* mode)
    {
        DrawPolyline(&mode->draw, 1, &((AcDbEntity*)obj)->position);
        return 1;
    }

    internal static Acad.ErrorStatus EntityGeomExtents(AcDbEntity* ent, AcDbExtents* extents)
    {
        extents->min = ent->position;
        extents->max = ent->position;
        return Acad.ErrorStatus.eOk;
    }

    // A new object of the entity's class, with its properties and its position transformed.
    internal static Acad.ErrorStatus EntityTransformedCopy(AcDbEntity* ent, AcGeMatrix3d* xform, AcDbEntity** copy)
    {
        // The result comes from the class's create function rather than a clone, and only color,
        // layer, linetype and position are carried over, so every other field keeps its created
        // value. The host's default clones the whole entity and then transforms it.
        AcRxClass* cls = ent->obj.rx.isA;
        if (cls == null || cls->create == null)
        {
            return Acad.ErrorStatus.eNotApplicable;
        }
        AcDbEntity* result = (AcDbEntity*)cls->create();
        double* m = xform->entry;
        AcGePoint3d p = ent->position;
        result->color = ent->color;
        result->layerId = ent->layerId;
        result->linetypeId = ent->linetypeId;
        result->position.x = m[0] * p.x + m[1] * p.y + m[2] * p.z + m[3];
        result->position.y = m[4] * p.x + m[5] * p.y + m[6] * p.z + m[7];
        result->position.z = m[8] * p.x + m[9] * p.y + m[10] * p.z + m[11];
        *copy = result;
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus EntityGripPoints(AcDbEntity* ent, Point3dArray* gripPoints, IndexList* osnapModes, IndexList* geomIds)
    {
        AppendPoint(gripPoints, &ent->position);
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus EntityMoveGripPoints(AcDbEntity* ent, IndexList* indices, AcGeVector3d* offset)
    {
        AssertWriteEnabled((AcDbObject*)ent, 1, 1);
        for (int i = 0; i < indices->logicalLength; i++)
        {
            if (indices->buffer[i] == 0)
            {
                ent->position.x += offset->x;
                ent->position.y += offset->y;
                ent->position.z += offset->z;
            }
        }
        return Acad.ErrorStatus.eOk;
    }

    internal static Acad.ErrorStatus EntityIntersectWith(AcDbEntity* ent, AcDbEntity* other, AcDb.Intersect intType, Point3dArray* points, int thisGsMarker, int otherGsMarker)
    {
        // Only an exact match of the two positions counts as an intersection, and intType and both
        // gs markers are ignored here, while the host uses intType to decide which operands are
        // extended.
        if (ent->position.x == other->position.x && ent->position.y == other->position.y && ent->position.z == other->position.z)
        {
            AppendPoint(points, &ent->position);
        }
        return Acad.ErrorStatus.eOk;
    }

    internal static void RecordGraphicsModified(AcDbEntity* ent, int modified)
    {
        ent->graphicsModified = modified;
    }

    internal static uint EntitySetTraits(AcDbObject* obj, AcGiDrawableTraits* traits)
    {
        AcDbEntity* ent = (AcDbEntity*)obj;
        traits->color = ent->color;
        traits->layerId = ent->layerId;
        traits->linetypeId = ent->linetypeId;
        return 0u;
    }
}
