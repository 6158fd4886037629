/// <summary>
/// Callback signature that receives a URL string and returns nothing.
/// </summary>
public delegate void DownLoadCallBack(string url);
