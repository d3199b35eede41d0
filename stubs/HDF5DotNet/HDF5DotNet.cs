// Stand-in for HDF5DotNet, HDF Group's mixed-mode (C++/CLI, Windows only) wrapper of the native
// HDF5 library, which cannot be had here. Only the members BaseGui's HDFLogger uses are here.
// No HDF5 file can be written: H5F.create throws NotSupportedException (HDFLogger.Open catches it
// and stays closed); the other calls only hand out or accept handles.
using System;

namespace HDF5DotNet
{
    /// <summary>
    /// The handle types hold no state, so handles from different calls cannot be told apart and
    /// none stands for an HDF5 object; every create call below returns a fresh handle whatever its
    /// arguments.
    /// </summary>
    public class H5Id
    {
        internal H5Id() { }
    }
    public class H5FileId : H5Id { }
    public class H5DataTypeId : H5Id { }
    public class H5DataSetId : H5Id { }
    public class H5DataSpaceId : H5Id { }
    public class H5PropertyListId : H5Id
    {
        internal H5PropertyListId() { }
        public H5PropertyListId(H5P.Template template) { }
    }

    public class H5Array<T>
    {
        public H5Array(T[] array) { }
    }

    public static class H5
    {
        public static void Close() { }
    }

    public static class H5F
    {
        public enum CreateMode { ACC_TRUNC }
        public static H5FileId create(string filename, CreateMode mode)
        {
            throw new NotSupportedException("The HDF5 library is not available.");
        }
        public static void close(H5FileId id) { }
    }

    public static class H5S
    {
        public enum SelectOperator { SET }
        public static H5DataSpaceId create_simple(int rank, long[] dims, long[] maxDims) { return new H5DataSpaceId(); }
        public static void selectHyperslab(H5DataSpaceId id, SelectOperator op, long[] start, long[] count) { }
        public static void close(H5DataSpaceId id) { }
    }

    public static class H5T
    {
        public enum H5Type { C_S1, NATIVE_DOUBLE }
        public enum CreateClass { COMPOUND }
        public static H5DataTypeId copy(H5Type type) { return new H5DataTypeId(); }
        public static H5DataTypeId create(CreateClass typeClass, int size) { return new H5DataTypeId(); }
        public static void setSize(H5DataTypeId id, int size) { }
        public static void insert(H5DataTypeId id, string name, int offset, H5DataTypeId fieldType) { }
        public static void close(H5DataTypeId id) { }
    }

    public static class H5P
    {
        public enum PropertyListClass { DATASET_CREATE, LINK_CREATE, DATASET_ACCESS }
        public enum Template { DEFAULT }
        public static H5PropertyListId create(PropertyListClass listClass) { return new H5PropertyListId(); }
        public static void setChunk(H5PropertyListId id, long[] dims) { }
        public static void setDeflate(H5PropertyListId id, int level) { }
        public static void close(H5PropertyListId id) { }
    }

    public static class H5D
    {
        public static H5DataSetId create(H5FileId file, string name, H5DataTypeId type, H5DataSpaceId space,
            H5PropertyListId linkCreate, H5PropertyListId create, H5PropertyListId access) { return new H5DataSetId(); }
        public static void setExtent(H5DataSetId id, long[] dims) { }
        public static H5DataSpaceId getSpace(H5DataSetId id) { return new H5DataSpaceId(); }
        /// <summary>
        /// Discards the data, where HDF5DotNet's H5D.write stores it in the dataset.
        /// </summary>
        public static void write<T>(H5DataSetId id, H5DataTypeId memType, H5DataSpaceId memSpace, H5DataSpaceId fileSpace,
            H5PropertyListId xfer, H5Array<T> data) { }
        public static void close(H5DataSetId id) { }
    }
}
