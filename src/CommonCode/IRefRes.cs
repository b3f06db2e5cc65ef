namespace CommonCode{

public interface IRefRes{
    /// <summary>
    ///为从编辑器外部提供接口。
    /// </summary>
    void loadInEditor();//直接加载资源文件到内存
    /// <summary>
    /// Counterpart of loadInEditor; it returns nothing, so failures must be handled inside.
    /// </summary>
    void unloadToPath();

}

}
