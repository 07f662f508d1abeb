/*
 * Builds, tears down, copies, compares and saves the annotation value types that other structs
 * extend. Each constructor zeroes the whole struct, including the tail space its declared Size
 * adds, and sets its one kind field where it has one. An annotation's position and direction lists
 * are its only owned memory, so the destroyers, CopyAnnotationData and SaveAnnotation all work on
 * those two lists. Saving goes through a DiskFile byte list: PrepareDiskFile numbers a record, and
 * SaveAnnotation then appends the lists after that number.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static Annotation* ConstructAnnotation(Annotation* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(Annotation));
        return a;
    }

    internal static AliasTexts* ConstructAliasTexts(AliasTexts* a)
    {
        // AliasTexts starts with its Annotation and has the same declared size, so clearing the
        // Annotation part clears all of it.
        ConstructAnnotation((Annotation*)a);
        return a;
    }

    internal static CustomObjText* ConstructCustomObjText(CustomObjText* a, int textType)
    {
        NativeMemory.Clear(a, (nuint)sizeof(CustomObjText));
        // Set after the clear, so it is the struct's only non-zero field on return; the other
        // constructors that take a kind value follow the same order.
        a->textType = textType;
        return a;
    }

    internal static MapsCadInfo* ConstructMapsCadInfo(MapsCadInfo* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(MapsCadInfo));
        return a;
    }

    internal static AnnotAlignType* ConstructAnnotAlignType(AnnotAlignType* a, int alignType)
    {
        NativeMemory.Clear(a, (nuint)sizeof(AnnotAlignType));
        a->alignType = alignType;
        return a;
    }

    internal static AnnotationViewType* ConstructAnnotationViewType(AnnotationViewType* a, int viewType)
    {
        NativeMemory.Clear(a, (nuint)sizeof(AnnotationViewType));
        a->viewType = viewType;
        return a;
    }

    internal static AnnotMod* ConstructAnnotMod(AnnotMod* a, int mod)
    {
        NativeMemory.Clear(a, (nuint)sizeof(AnnotMod));
        a->mod = mod;
        return a;
    }

    internal static ItemNum* ConstructItemNum(ItemNum* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(ItemNum));
        return a;
    }

    internal static Elevations* ConstructElevations(Elevations* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(Elevations));
        return a;
    }

    internal static DuctSets* ConstructDuctSets(DuctSets* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(DuctSets));
        return a;
    }

    internal static Dimension* ConstructDimension(Dimension* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(Dimension));
        return a;
    }

    internal static DuctSizes* ConstructDuctSizes(DuctSizes* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(DuctSizes));
        return a;
    }

    internal static MapsXtraInfo* ConstructMapsXtraInfo(MapsXtraInfo* a)
    {
        NativeMemory.Clear(a, (nuint)sizeof(MapsXtraInfo));
        return a;
    }

    // An annotation owns its positions and directions in the viewports.
    internal static void DestroyAnnotation(Annotation* a)
    {
        DestroyPositionHolder(&a->positions);
        DestroyDirectionHolder(&a->directions);
    }

    internal static void DestroyAliasTexts(AliasTexts* a)
    {
        // The cast works because every derived annotation holds its Annotation as its first field,
        // so both pointers share one address.
        DestroyAnnotation((Annotation*)a);
    }

    internal static void DestroyCustomObjText(CustomObjText* a)
    {
        DestroyAnnotation((Annotation*)a);
    }

    internal static void DestroyDimension(Dimension* a)
    {
        DestroyAnnotation((Annotation*)a);
    }

    internal static void DestroyDuctSets(DuctSets* a)
    {
        DestroyAnnotation((Annotation*)a);
    }

    internal static void DestroyDuctSizes(DuctSizes* a)
    {
        DestroyAnnotation((Annotation*)a);
    }

    internal static void DestroyElevations(Elevations* a)
    {
        DestroyAnnotation((Annotation*)a);
    }

    internal static void DestroyItemNum(ItemNum* a)
    {
        DestroyAnnotation((Annotation*)a);
    }

    /// <summary>
    /// AnnotMod, MapsXtraInfo and MapsCadInfo hold no lists, so their destroyers have nothing to
    /// release.
    /// </summary>
    internal static void DestroyAnnotMod(AnnotMod* a)
    {
    }

    internal static void DestroyMapsXtraInfo(MapsXtraInfo* a)
    {
    }

    internal static void DestroyMapsCadInfo(MapsCadInfo* a)
    {
    }

    // The target gets its own copy of the source's data; a null target gets nothing.
    internal static void CopyAnnotationData(Annotation* source, Annotation* target)
    {
        // Copying onto itself returns early, because destroying the target first would also free
        // the source's lists.
        if (target == null || target == source)
        {
            return;
        }
        // The target's old lists are released before the struct copy overwrites their pointers.
        DestroyAnnotation(target);
        *target = *source;
        // After the struct copy the target points at the source's buffers; clearing them makes
        // CopyList allocate fresh buffers instead of writing into the source's.
        target->positions = default;
        target->directions = default;
        CopyList(&target->positions, &source->positions, sizeof(Annotation.PositionInViewport));
        CopyList(&target->directions, &source->directions, sizeof(Annotation.DirectionInViewport));
    }

    internal static void AssignMapsCadInfo(MapsCadInfo* target, MapsCadInfo* source)
    {
        // A null target is skipped; the copy is a plain byte copy, since MapsCadInfo owns nothing.
        if (target != null)
        {
            *target = *source;
        }
    }

    /// <summary>
    /// Compares the two structs byte by byte in memory order and returns a negative, zero or
    /// positive value; the order is that of the bytes, not of the coordinates as numbers, and equal
    /// contents give zero.
    /// </summary>
    internal static int ComparePositions(Annotation.PositionInViewport* a, Annotation.PositionInViewport* other)
    {
        return new ReadOnlySpan<byte>(a, sizeof(Annotation.PositionInViewport)).SequenceCompareTo(new ReadOnlySpan<byte>(other, sizeof(Annotation.PositionInViewport)));
    }

    internal static int CompareDirections(Annotation.DirectionInViewport* a, Annotation.DirectionInViewport* other)
    {
        return new ReadOnlySpan<byte>(a, sizeof(Annotation.DirectionInViewport)).SequenceCompareTo(new ReadOnlySpan<byte>(other, sizeof(Annotation.DirectionInViewport)));
    }

    internal static void DiskFileWrite(DiskFile* df, void* data, int size)
    {
        // Appends size bytes at the end of the byte list, whose elements are one byte each;
        // writing an int adds four to the count.
        memcpy_s(ListInsert(&df->bytes, df->bytes.count, size, 1), (ulong)size, data, (ulong)size);
    }

    // Each record starts with its sequence number.
    internal static void PrepareDiskFile(DiskFile* df)
    {
        // Pre-increment, so from a zeroed DiskFile the first record is numbered 1.
        int record = ++df->records;
        DiskFileWrite(df, &record, sizeof(int));
    }

    // The annotation's data: its positions and directions, each list as a count and its elements.
    internal static void SaveAnnotation(Annotation* a, DiskFile* df)
    {
        // Each count goes first so a reader knows how many elements follow; two positions and no
        // directions give 4 + 2 × sizeof(PositionInViewport) + 4 bytes.
        DiskFileWrite(df, &a->positions.list.count, sizeof(int));
        DiskFileWrite(df, a->positions.list.items, a->positions.list.count * sizeof(Annotation.PositionInViewport));
        DiskFileWrite(df, &a->directions.list.count, sizeof(int));
        DiskFileWrite(df, a->directions.list.items, a->directions.list.count * sizeof(Annotation.DirectionInViewport));
    }
}
