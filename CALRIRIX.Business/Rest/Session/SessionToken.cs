namespace CALRIRIX.Business.Rest.Session
{
  /// <summary>A token of the REST session: the header it travels in and its value.</summary>
  public class SessionToken
  {
    public SessionToken(string headerName, object value)
    {
      HeaderName = headerName;
      Value = value;
    }

    public string HeaderName { get; }
    public object Value { get; }
  }
}
