/*
 * Declares the value layouts the module's functions pass around by pointer. Each holder struct
 * wraps one NativeList as its first field, so the list helpers cast any holder pointer to
 * NativeList*, and each derived annotation, connector and wrapper struct puts its base first so a
 * pointer to it doubles as a pointer to the base. The StructLayout Size values fix each struct's
 * total size whatever its declared fields need, and the construct functions clear that full size
 * before use.
 */
using System.Runtime.InteropServices;

// Every holder keeps its element pointer first, then its length and capacity.
internal unsafe struct NativeList { internal byte* items; internal int count; internal int capacity; }
/// <summary>
/// A holder's only field is its NativeList, so its address is also the list's, and holder types
/// differ only in the element size their callers use.
/// </summary>
internal struct UniqueIdHolder { internal NativeList list; }
internal struct AnnotModHolder { internal NativeList list; }
internal struct PositionHolder { internal NativeList list; }
internal struct DirectionHolder { internal NativeList list; }
internal struct BuListHolder { internal NativeList list; }
internal struct Point3DHolder { internal NativeList list; }
internal struct IntPointerHolder { internal NativeList list; }
internal struct IntPointerHolder2 { internal NativeList list; }
internal struct ExpansionHolder { internal NativeList list; }
internal struct DoubleArrayHolder { internal NativeList list; }
internal struct DoublePointerHolder { internal NativeList list; }
internal struct UintPointerHolder { internal NativeList list; }
internal struct WSizeHolder { internal NativeList list; }
internal struct Rect3DHolder { internal NativeList list; }
internal struct LineIndexHolder { internal NativeList list; }
internal struct LineArrayHolder { internal NativeList list; }
internal struct Point3DListHolder { internal NativeList list; }
internal struct ItemHolderA { internal NativeList list; }
internal struct ItemHolderB { internal NativeList list; }
internal struct ItemHolderI { internal NativeList list; }
internal struct ItemHolderK { internal NativeList list; }
internal struct ItemHolderL { internal NativeList list; }
internal struct ItemHolderM { internal NativeList list; }
internal struct ItemHolderN { internal NativeList list; }
internal struct ItemHolderT { internal NativeList list; }
internal struct DrawableHolderA { internal NativeList list; }
internal struct DrawableHolderB { internal NativeList list; }
internal struct ConnectorHolder { internal NativeList list; }
internal struct EntityList { internal NativeList list; }
internal struct EntityHandle { internal NativeList list; }
internal struct CustomTextHolder { internal NativeList list; }
internal struct NativeNode { internal NativeList list; }
internal struct NativeStack { internal NativeList list; }
internal struct NativeMap { internal NativeList list; }
internal struct NativeTag { internal NativeList list; }
internal struct NativeSegments { internal NativeList list; }
internal struct GripArray { internal NativeList list; }
/// <summary>
/// These nest a holder first, so they too start with a NativeList.
/// </summary>
internal struct CadNodeExpansion { internal ExpansionHolder expansion; }
internal struct CadAirturns { internal EntityHandle handles; }

internal struct Point3D { internal double x, y, z; }
internal struct Rect3D { internal Point3D min, max; }
internal struct BlockRefExtents { internal Rect3D rect; }
/// <summary>
/// InsideFace walks p0 to p3 as an array, so the fields must stay consecutive and in outline order.
/// </summary>
internal struct Face3D { internal Point3D p0, p1, p2, p3; }
internal struct LineNode { internal Point3D position; }
/// <summary>
/// startNode and endNode index DesignObj.nodes; InsertNodeCore sets flags to 0.
/// </summary>
internal struct MultiDynArrayLine { internal int startNode, endNode, flags; }
internal struct LineSegment { internal Point3D start, end; }
internal struct GripPoint3D { internal AcGePoint3d point; }
/// <summary>
/// nodes holds LineNode elements directly in a NativeList, while lines is a holder of
/// MultiDynArrayLine.
/// </summary>
internal struct DesignObj { internal NativeList nodes; internal LineArrayHolder lines; }
internal struct UniqueId { internal ulong value; }
internal struct wSize { internal double width, depth; }
internal struct TextGripData { internal AcGePoint3d point; }
/// <summary>
/// charWidth is height times widthFactor, and widthFactor comes from the style's x scale.
/// </summary>
internal struct TextOrienter { internal AcGiTextStyle style; internal double height, widthFactor, charWidth; }
internal struct LinearGroupInfo { internal int group, count; internal double length; }
/// <summary>
/// A non-zero customActive marks the database active; it starts at 0 when the database is allocated
/// zeroed.
/// </summary>
internal struct MapDatabase { internal int customActive; }
/// <summary>
/// bytes has one-byte elements and grows as records are appended; records is the last number
/// PrepareDiskFile wrote.
/// </summary>
internal struct DiskFile { internal NativeList bytes; internal int records; }
internal struct Storable { }
internal struct SpoolOutput { }
internal struct AttacherObj { }
internal struct CentreLine { }
internal struct CadSplitters { }
internal struct LineInfo { }
internal struct LineSection { }

internal enum ConnectorType { }
internal struct EndData { internal int connectorType; }
/// <summary>
/// A non-zero metal lets the connector through GetItemConnectorDef's metal-only filter.
/// </summary>
internal struct ConnDef { internal int connectorType, metal; }
internal struct ConnBase { internal int connectorType; }
/// <summary>
/// Every connector kind starts with ConnBase, so its connectorType is at the same offset in all of
/// them.
/// </summary>
internal struct CircConn { internal ConnBase conn; }
internal struct RectConn { internal ConnBase conn; }
internal struct OvalConn { internal ConnBase conn; }
internal struct FishPlateRectConn { internal ConnBase conn; }
internal struct DummyConn { internal ConnBase conn; }
internal struct ConnDetail { internal ConnBase conn; }
/// <summary>
/// halfWidth and halfDepth are half the duct end's width and depth, set by PrepareVictaulicLug.
/// </summary>
internal struct VictaulicLug { internal ConnBase conn; internal Point3D centre; internal double halfWidth, halfDepth; }
internal struct DuctEndInfo { internal long item; internal uint flags; internal int atEnd; internal Point3D position; internal double width, depth; }

internal unsafe struct ItemStruct
{
    /// <summary>
    /// The item accessors return these fields as stored, with no computation.
    /// </summary>
    internal int isCoupler, isKindA, isKindB, isStraight, isFlex, startIndex, endIndex;
    internal ConnDef* startConnector, endConnector;
    /// <summary>
    /// Index 0 and 1 of each fixed array hold the nominal sizes GetItemNominalSize returns for that
    /// end index.
    /// </summary>
    internal fixed double nomWidth[2];
    internal fixed double nomDepth[2];
    internal double measureA, measureB, cLineOffsetWidth, cLineOffsetDepth;
    /// <summary>
    /// The item's own node points, which ExpandNodesCore appends to an expansion.
    /// </summary>
    internal Point3DListHolder nodes;
}

/// <summary>
/// Size fixes the struct at 984 bytes although only two lists are declared; the rest is space that
/// ConstructAnnotation zeroes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 984)]
internal unsafe struct Annotation
{
    internal PositionHolder positions;
    internal DirectionHolder directions;
    /// <summary>
    /// Each entry pairs a viewport id with a point or vector for that viewport; SaveAnnotation
    /// writes them as raw bytes.
    /// </summary>
    internal struct PositionInViewport { internal AcDbObjectId viewportId; internal AcGePoint3d position; }
    internal struct DirectionInViewport { internal AcDbObjectId viewportId; internal AcGeVector3d direction; }
}

/// <summary>
/// Each starts with Annotation, so DestroyAnnotation and CopyAnnotationData work on them through a
/// cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 984)] internal struct AliasTexts { internal Annotation annotation; }
[StructLayout(LayoutKind.Sequential, Size = 1064)] internal struct CustomObjText { internal Annotation annotation; internal int textType; }
[StructLayout(LayoutKind.Sequential, Size = 1088)] internal struct Dimension { internal Annotation annotation; }
[StructLayout(LayoutKind.Sequential, Size = 1176)] internal struct DuctSets { internal Annotation annotation; }
[StructLayout(LayoutKind.Sequential, Size = 1056)] internal struct DuctSizes { internal Annotation annotation; }
[StructLayout(LayoutKind.Sequential, Size = 1136)] internal struct Elevations { internal Annotation annotation; }
[StructLayout(LayoutKind.Sequential, Size = 1344)] internal struct ItemNum { internal Annotation annotation; }
[StructLayout(LayoutKind.Sequential, Size = 232)] internal struct MapsCadInfo { }
[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct MapsXtraInfo { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct AnnotAlignType { internal int alignType; }
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct AnnotationViewType { internal int viewType; }
[StructLayout(LayoutKind.Sequential, Size = 112)] internal struct AnnotMod { internal int mod; }

/// <summary>
/// entity comes first, so a wrapper pointer is used directly as AcDbEntity* or AcDbObject*, as the
/// DWG filing functions do.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 168)] internal struct MapsWrapper { internal AcDbEntity entity; internal long data; }
/// <summary>
/// item is only a pointer; DestroyMapsContainer does not free what it points to.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 952)] internal unsafe struct MapsContainer { internal MapsWrapper wrapper; internal ItemStruct* item; }
[StructLayout(LayoutKind.Sequential, Size = 104)] internal struct MapsDbArchive { internal AcDbObject obj; internal long data; }
[StructLayout(LayoutKind.Sequential, Size = 1280)] internal struct MapDesignObj { internal MapsWrapper wrapper; internal DesignObj design; }
[StructLayout(LayoutKind.Sequential, Size = 1592)] internal struct CALVEZAMapWrapper { internal MapsWrapper wrapper; }
