namespace DrabeVex.Application.Mappings;

public static class MappingByMapsterExtensions
{
    /// <summary>
    /// Both source and destination types are fixed at compile time, so the mapping is chosen from
    /// the generic arguments rather than the runtime type.
    /// </summary>
    public static TDest FastMapTo<TSrc, TDest>(this TSrc src)
    {
        return Mapster.TypeAdapter.Adapt<TSrc, TDest>(src);
    }

    /// <summary>
    /// The form the callers write, with the destination type only: the mapping is chosen from the
    /// runtime type of src.
    /// </summary>
    public static TDest FastMapTo<TDest>(this object src) => Mapster.TypeAdapter.Adapt<TDest>(src);

    /// <summary>
    /// 将对象转换为目标类型的新实例
    /// </summary>
    /// <typeparam name="TDest">目标类型</typeparam>
    /// <param name="src">源对象</param>
    /// <returns>目标类型实例</returns>
    public static TDest MapTo<TDest>(this object src)
    {
        // Mapping is chosen from the runtime type of src.
        return Mapster.TypeAdapter.Adapt<TDest>(src);
    }

    /// <summary>
    /// 将源对象映射到目标对象
    /// </summary>
    /// <typeparam name="TSrc">源类型</typeparam>
    /// <typeparam name="TDest">目标类型（必须为引用类型）</typeparam>
    /// <param name="src">源对象</param>
    /// <param name="dest">目标对象</param>
    public static void MapTo<TSrc, TDest>(this TSrc src, TDest dest) where TDest : class
    {
        // Copies into the existing dest instance instead of creating a new one, so dest must be a
        // reference type.
        Mapster.TypeAdapter.Adapt(src, dest);
    }
}
