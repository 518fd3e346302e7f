/// <summary>
/// A data holder with settable properties describing one map resource.
/// </summary>
public class ResInfo
{
  public string texType { get; set; }
  public int texSize { get; set; }
  public int texScale { get; set; }
  public int tiledX { get; set; }
  public int tiledY { get; set; }
  public string note { get; set; }
}//地图资源信息类
