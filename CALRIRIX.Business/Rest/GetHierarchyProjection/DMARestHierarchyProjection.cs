using System;
using System.Globalization;
using System.Threading.Tasks;
using CALRIRIX.Business.Rest.GetHierarchy.Interface;
using CALRIRIX.GeneralFunctionLibrary.Logger;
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
        Task.Run(() =>
        {
          HierarchyProjectionResponse response;
          try
          {
            response = RestClient.Get("projection?path=" + RestClient.Escape(path) + "&limit=" + limit.ToString(CultureInfo.InvariantCulture),
                                      HierarchyProjectionResponse.Parser);
          }
          catch (Exception ex)
          {
            Logger.Log(LogLevel.Error, "Projection request failed for '" + path + "'", ex);
            response = new HierarchyProjectionResponse { Path = path ?? string.Empty };
          }
          callback?.Invoke(response);
        });
      }
    }
  }
}
