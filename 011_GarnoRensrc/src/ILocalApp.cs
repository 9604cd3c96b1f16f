/*
 * Read-only view of the sign-in state, the UpsEmail value and the MPPFile currently open.
 */
using ValdeTra.Mpp;

namespace GarnoRen.src
{
   public interface ILocalApp
   {
      bool IsSignedIn
      {
         get;
      }

      string UpsEmail
      {
         get;
      }

      MPPFile CurrentMppFile
      {
         get;
      }
   }
}
