/*
 * Fetches up to limit instruments below a hierarchy path from the REST projection service and
 * hands the reply to a callback off the calling thread.
 */
using System;
using System.Globalization;
using CALRIRIX.Business.Rest.GetHierarchy.Interface;
using CALRIRIX.Protobuf.Models;

namespace CALRIRIX.Business.Rest.GetHierarchyProjection
{
  public class DMARestHierarchyProjection
  {
    private static readonly DMARestHierarchyProjection s_instance = new DMARestHierarchyProjection();

    public static DMARestHierarchyProjection Instance => s_instance;

    public IRestHierarchyProjection FactoryMethod()
    {
      return new Request();
    }

    private class Request : IRestHierarchyProjection
    {
      public void GetHierarchy(string path, int limit, Action<HierarchyProjectionResponse> callback)
      {
        // Path "A#B" with limit 50 requests projection?path=A%23B&limit=50; on a failure the
        // callback gets a reply holding only the path, "" for null.
        RestClient.GetAsync("projection?path=" + RestClient.Escape(path) + "&limit=" + limit.ToString(CultureInfo.InvariantCulture),
                            HierarchyProjectionResponse.Parser, () => new HierarchyProjectionResponse { Path = path ?? string.Empty }, callback);
      }
    }
  }
}
