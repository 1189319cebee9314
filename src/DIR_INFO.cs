/// <summary>
/// Holds a folder path fragment, with a slash at each end, as a shared constant.
/// </summary>
public class DIR_INFO
{
	public const string FileList = "/ObjFolder/";
}
