/*
 * Gives every holder type one set of list operations by treating its pointer as a NativeList,
 * which works because each holder's first field is that list. ListInsert is the one place that
 * grows memory: it reallocates when the new count would exceed capacity, shifts the tail up and
 * returns the gap, and ListAdd and CopyList build on it. The typed accessors only compute
 * addresses through ListAt, the Reset and Clear helpers change only the count, and the Destroy and
 * Release helpers free the buffer through FreeList.
 */
using System;

internal unsafe partial class Module1
{
    // The few helpers of the holders' one layout: element address, length, growth and free.
    internal static void* ListAt(void* holder, int which, int size)
    {
        // The index is widened to long before multiplying so a large index times size does not
        // overflow int; nothing checks which against count, so the caller keeps it within the
        // list.
        return ((NativeList*)holder)->items + (long)which * size;
    }

    /// <summary>
    /// Only the count changes; the buffer and capacity stay, so a later insert reuses them without
    /// allocating.
    /// </summary>
    internal static void SetListLength(void* holder, int length)
    {
        ((NativeList*)holder)->count = length;
    }

    internal static void FreeList(void* holder)
    {
        // All three fields are reset, so the holder is an empty list again and a later ListInsert
        // starts from capacity zero.
        NativeList* list = (NativeList*)holder;
        FreeMemory(list->items);
        list->items = null;
        list->count = 0;
        list->capacity = 0;
    }

    // Opens room for many elements at index at and returns their address.
    internal static void* ListInsert(void* holder, int at, int many, int size)
    {
        NativeList* list = (NativeList*)holder;
        // Growth at least doubles the capacity: with count 4, capacity 4 and many 1 the new
        // capacity is max(8, 5) = 8.
        if (list->count + many > list->capacity)
        {
            int capacity = Math.Max(list->capacity * 2, list->count + many);
            byte* items = (byte*)@new((ulong)capacity * (ulong)size);
            // Only the count elements in use are copied into the new buffer before the old one is
            // freed.
            memcpy_s(items, (ulong)capacity * (ulong)size, list->items, (ulong)list->count * (ulong)size);
            FreeMemory(list->items);
            list->items = items;
            list->capacity = capacity;
        }
        byte* start = list->items + (long)at * size;
        // Elements from at to the end move many slots up to open the gap; with count 5, at 2 and
        // many 1 the elements at 2, 3 and 4 move to 3, 4 and 5. The gap keeps its old bytes, so
        // the caller fills it.
        memmove_s(start + (long)many * size, (ulong)(list->capacity - at - many) * (ulong)size, start, (ulong)(list->count - at) * (ulong)size);
        list->count += many;
        return start;
    }

    internal static void* ListAdd(void* holder, int size)
    {
        // Appending is an insert of one element at the current count, so nothing shifts.
        return ListInsert(holder, ((NativeList*)holder)->count, 1, size);
    }

    // Copies the elements of source into target's own buffer.
    internal static void CopyList(void* target, void* source, int size)
    {
        NativeList* from = (NativeList*)source;
        // Setting the count to zero keeps the target's buffer, so the insert reallocates only when
        // the source has more elements than the target's capacity; an empty target with capacity 0
        // gets exactly the source's count of slots.
        SetListLength(target, 0);
        memcpy_s(ListInsert(target, 0, from->count, size), (ulong)from->count * (ulong)size, from->items, (ulong)from->count * (ulong)size);
    }

    internal static int UpdateLineIndexCore(LineIndexHolder* a, int line, int value, int many)
    {
        int* inserted = (int*)ListInsert(a, line, many, sizeof(int));
        for (int i = 0; i < many; i++)
        {
            inserted[i] = value;
        }
        return a->list.count;
    }

    internal static UniqueId* GetUniqueIdAtCore(UniqueIdHolder* a, int which)
    {
        // The typed accessors differ only in element size, which must match what the holder was
        // filled with, or the address lands inside an element.
        return (UniqueId*)ListAt(a, which, sizeof(UniqueId));
    }

    internal static AnnotMod* GetAnnotModAtCore(AnnotModHolder* a, int which)
    {
        return (AnnotMod*)ListAt(a, which, sizeof(AnnotMod));
    }

    internal static Annotation.PositionInViewport* GetPositionAtCore(PositionHolder* a, int which)
    {
        return (Annotation.PositionInViewport*)ListAt(a, which, sizeof(Annotation.PositionInViewport));
    }

    internal static Annotation.DirectionInViewport* GetDirectionAtCore(DirectionHolder* a, int which)
    {
        return (Annotation.DirectionInViewport*)ListAt(a, which, sizeof(Annotation.DirectionInViewport));
    }

    /// <summary>
    /// Elements of BuListHolder are whole Point3DHolder structs, each its own list of points.
    /// </summary>
    internal static Point3DHolder* GetPoint3DHolderAtCore(BuListHolder* a, int which)
    {
        return (Point3DHolder*)ListAt(a, which, sizeof(Point3DHolder));
    }

    internal static Point3D* GetPoint3DAtCore(Point3DHolder* a, int which)
    {
        return (Point3D*)ListAt(a, which, sizeof(Point3D));
    }

    internal static int* GetIntAtCore(IntPointerHolder* a, int which)
    {
        return (int*)ListAt(a, which, sizeof(int));
    }

    internal static double* GetDoubleAtCore(DoubleArrayHolder* a, int which)
    {
        return (double*)ListAt(a, which, sizeof(double));
    }

    internal static uint* GetUIntAtCore(UintPointerHolder* a, int which)
    {
        return (uint*)ListAt(a, which, sizeof(uint));
    }

    /// <summary>
    /// This holder stores pointers to wSize, so the element size is that of a pointer and the
    /// result points at the stored pointer.
    /// </summary>
    internal static wSize** GetWSizeAtCore(WSizeHolder* a, int which)
    {
        return (wSize**)ListAt(a, which, sizeof(wSize*));
    }

    internal static Rect3D* GetRectAtCore(Rect3DHolder* a, int which)
    {
        return (Rect3D*)ListAt(a, which, sizeof(Rect3D));
    }

    internal static Point3D* GetPoint3DListItemCore(Point3DListHolder* a, int which)
    {
        return (Point3D*)ListAt(a, which, sizeof(Point3D));
    }

    internal static GripPoint3D* GetGripAtCore(GripArray* a, int which)
    {
        return (GripPoint3D*)ListAt(a, which, sizeof(GripPoint3D));
    }

    internal static LineSegment* GetSegmentAtCore(NativeSegments* a, int which)
    {
        return (LineSegment*)ListAt(a, which, sizeof(LineSegment));
    }

    /// <summary>
    /// These set the length directly; the elements kept are the first length ones already in the
    /// buffer.
    /// </summary>
    internal static void ClearEntityHandleCore(EntityHandle* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetConnectorHolderCore(ConnectorHolder* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetDrawableHolderACore(DrawableHolderA* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetDrawableHolderBCore(DrawableHolderB* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetEntityListCore(EntityList* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetExpansionCore(ExpansionHolder* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetItemHolderACore(ItemHolderA* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetItemHolderICore(ItemHolderI* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetItemHolderKCore(ItemHolderK* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetItemHolderLCore(ItemHolderL* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetItemHolderMCore(ItemHolderM* a, int length)
    {
        SetListLength(a, length);
    }

    internal static void ResetItemHolderNCore(ItemHolderN* a, int length)
    {
        SetListLength(a, length);
    }

    /// <summary>
    /// Each Destroy and Release helper below frees the holder's buffer through FreeList and leaves
    /// it an empty list.
    /// </summary>
    internal static void DestroyAnnotModHolderCore(AnnotModHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyBuListHolderCore(BuListHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyDirectionHolderCore(DirectionHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyIntPointerHolder2Core(IntPointerHolder2* a)
    {
        FreeList(a);
    }

    internal static void DestroyIntPointerHolderCore(IntPointerHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyItemHolderTCore(ItemHolderT* a)
    {
        FreeList(a);
    }

    internal static void DestroyPoint3DHolderCore(Point3DHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyPoint3DListHolderCore(Point3DListHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyPositionHolderCore(PositionHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyRect3DHolderCore(Rect3DHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyUintPointerHolderCore(UintPointerHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyUniqueIdHolderCore(UniqueIdHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyLineArrayHolderCore(LineArrayHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyDoubleArrayHolderCore(DoubleArrayHolder* a)
    {
        FreeList(a);
    }

    internal static void DestroyGripArrayCore(GripArray* a)
    {
        FreeList(a);
    }

    internal static void DestroyNativeTagCore(NativeTag* a)
    {
        FreeList(a);
    }

    internal static void DestroyCustomTextHolderCore(CustomTextHolder* a, int keep)
    {
        FreeList(a);
    }

    internal static void DestroyEntityHandleCore(EntityHandle* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseConnectorHolderCore(ConnectorHolder* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseDrawableHolderACore(DrawableHolderA* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseDrawableHolderBCore(DrawableHolderB* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseEntityListCore(EntityList* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseExpansionCore(ExpansionHolder* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderACore(ItemHolderA* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderBCore(ItemHolderB* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderICore(ItemHolderI* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderKCore(ItemHolderK* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderLCore(ItemHolderL* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderMCore(ItemHolderM* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseItemHolderNCore(ItemHolderN* a, int keep)
    {
        FreeList(a);
    }

    internal static void DestroyNativeNodeCore(NativeNode* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseNativeNodeCore(NativeNode* a, int keep)
    {
        FreeList(a);
    }

    internal static void DestroyNativeStackCore(NativeStack* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseNativeStackCore(NativeStack* a, int keep)
    {
        FreeList(a);
    }

    internal static void ReleaseNativeMapCore(NativeMap* a, int keep)
    {
        FreeList(a);
    }

    internal static void DestroyNativeMapCore(NativeMap* a, int keep)
    {
        FreeList(a);
    }
}
