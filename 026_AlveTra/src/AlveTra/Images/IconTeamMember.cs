/*
 * Static slot for one shared team-member image, null until assigned.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra.Images
{
  public static class IconTeamMember
  {
    public static Image Image;
  }
}
