/*
 * Exposes sign-in state, the signed-in email and the current project file through the ILocalApp
 * interface. Each value is read from UPSHelper or AppDelegate on every access.
 */
using Velvario.Graph.Mpp;
using ValdeTra;
using ValdeTra.Mpp;
using GarnoRen.src;

namespace Velvario.ProjectMac
{
  public class ErixLocalAppBridge : ILocalApp
  {
    public bool IsSignedIn
    {
      get
      {
        return UPSHelper.Instance.IsLoggedIn();
      }
    }

    public string UpsEmail
    {
      get
      {
        // When signed out this returns an empty string, never null.
        if (!IsSignedIn)
        {
          return string.Empty;
        }
        return UPSHelper.Instance.Email;
      }
    }

    public MPPFile CurrentMppFile
    {
      get
      {
        return AppDelegate.Instance.ErixCurrentProject;
      }
    }
  }
}
