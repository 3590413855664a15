/*
 * Lists bullet kinds with explicit values starting at 1, so the default value 0 matches no member.
 */
namespace MMO.DbProxy.StaticData
{
  public enum EBulletType
  {
    SIMPLE = 1,
    MINE = 2,
  }
}
