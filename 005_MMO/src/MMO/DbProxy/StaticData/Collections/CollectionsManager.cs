using System.Collections.Generic;

namespace MMO.DbProxy.StaticData.Collections
{
  /// <summary>
  /// The vehicle collections of the static data that an account's vehicle slots make up.
  /// </summary>
  public static class CollectionsManager
  {
    /// <summary>
    /// Finds the first collection, in table order, whose four vehicles all stand in the given
    /// vehicle slots.
    /// </summary>
    public static bool TryToGetCollection(List<int> vehicleSlots, out global::StaticData.vehicle_collections collection)
    {
      foreach (var row in StaticDb.Instance.vehicle_collections.Values)
      {
        if (vehicleSlots.Contains(row.vehicle_id1.Value) && vehicleSlots.Contains(row.vehicle_id2.Value) &&
            vehicleSlots.Contains(row.vehicle_id3.Value) && vehicleSlots.Contains(row.vehicle_id4.Value))
        {
          collection = row;
          return true;
        }
      }

      collection = null;
      return false;
    }
  }
}
