/*
 * Holds one dictionary per static data table, keyed by the row id widened to long. StaticDb.Load
 * fills it by reflection: each field's name is the JSON table it reads, and the field's second
 * generic argument is the class built for each row. Adding a table takes only a field here and a
 * row class with Variant columns.
 */
using System.Collections.Generic;

namespace StaticData {
  /// <summary>
  /// The static data tables, each a row by its id.
  /// </summary>
  public class Data {
    /// <summary>
    /// Every dictionary starts empty, so a table missing from the JSON stays an empty dictionary
    /// rather than null.
    /// </summary>
    public Dictionary<long, ads_chain> ads_chain = new Dictionary<long, ads_chain>();
    public Dictionary<long, bullet> bullet = new Dictionary<long, bullet>();
    public Dictionary<long, codex_entry> codex_entry = new Dictionary<long, codex_entry>();
    public Dictionary<long, equipment_entry> equipment_entry = new Dictionary<long, equipment_entry>();
    public Dictionary<long, equipment_set> equipment_set = new Dictionary<long, equipment_set>();
    public Dictionary<long, goods> goods = new Dictionary<long, goods>();
    public Dictionary<long, levelup> levelup = new Dictionary<long, levelup>();
    public Dictionary<long, set_type> set_type = new Dictionary<long, set_type>();
    public Dictionary<long, starter_pack> starter_pack = new Dictionary<long, starter_pack>();
    public Dictionary<long, starter_pack_entry> starter_pack_entry = new Dictionary<long, starter_pack_entry>();
    public Dictionary<long, stocks> stocks = new Dictionary<long, stocks>();
    public Dictionary<long, tasks> tasks = new Dictionary<long, tasks>();
    public Dictionary<long, text> text = new Dictionary<long, text>();
    public Dictionary<long, tutorials> tutorials = new Dictionary<long, tutorials>();
    public Dictionary<long, vehicle> vehicle = new Dictionary<long, vehicle>();
    public Dictionary<long, vehicle_group> vehicle_group = new Dictionary<long, vehicle_group>();
    public Dictionary<long, vehicle_collections> vehicle_collections = new Dictionary<long, vehicle_collections>();
    public Dictionary<long, vehicle_upgrades> vehicle_upgrades = new Dictionary<long, vehicle_upgrades>();
    public Dictionary<long, weapon> weapon = new Dictionary<long, weapon>();
  }
}
