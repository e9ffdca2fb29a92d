using System;
using System.Globalization;
using CALRIRIX.Business.Rest.GetHierarchy.Interface;
using CALRIRIX.Protobuf.Models;

namespace CALRIRIX.Business.Rest.GetHierarchy.Interface
{
  public interface IRestHierarchy
  {
    /// <summary>Fetches depth levels of the hierarchy below path ('#'-separated, "" for the top)
    /// and calls back off the calling thread; the reply holds the tree from the top down to them.</summary>
    void GetHierarchy(string path, int depth, bool betUser, Action<HierarchyResponse> callback);
  }

  public interface IRestHierarchyProjection
  {
    /// <summary>Fetches up to limit instruments below path and calls back off the calling thread.</summary>
    void GetHierarchy(string path, int limit, Action<HierarchyProjectionResponse> callback);
  }
}

namespace CALRIRIX.Business.Rest.GetHierarchy
{
  public class DMARestHierarchy
  {
    private static readonly DMARestHierarchy s_instance = new DMARestHierarchy();

    public static DMARestHierarchy Instance => s_instance;

    public IRestHierarchy FactoryMethod()
    {
      return new Request();
    }

    private class Request : IRestHierarchy
    {
      public void GetHierarchy(string path, int depth, bool betUser, Action<HierarchyResponse> callback)
      {
        // On a failure the caller gets the path without a tree, as for an empty reply.
        RestClient.GetAsync("hierarchy?path=" + RestClient.Escape(path) + "&depth=" + depth.ToString(CultureInfo.InvariantCulture) +
                            "&betUser=" + (betUser ? "true" : "false"), HierarchyResponse.Parser,
                            () => new HierarchyResponse { Path = path ?? string.Empty }, callback);
      }
    }
  }
}
