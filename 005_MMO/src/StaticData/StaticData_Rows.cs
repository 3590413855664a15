/*
 * Row classes of the static data tables. StaticDb.Load builds one object per JSON row and fills
 * each Variant field from the member of the same name, matched case-sensitively. A field whose
 * member is missing or null is still set to an empty Variant, so no column of a loaded row is
 * null.
 */
namespace StaticData {
  // Rows of the static data tables, in the form of the generated rows beside this file: one
  // Sql2Cs.Variant field a column, named as the column.

  public class vehicle {
    /// <summary>
    /// Load keys the row by the JSON id converted to long, but this column converts it to int, so
    /// an id above 2147483647 makes the int conversion throw OverflowException.
    /// </summary>
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
    /// <summary>
    /// An int column accepts any JSON number; fractions round to the nearest integer with ties to
    /// even, so 12.7 is stored as 13 and 2.5 as 2.
    /// </summary>
    public Sql2Cs.Variant<int> level;
    public Sql2Cs.Variant<int> money_price;
    public Sql2Cs.Variant<int> gold_price;
    public Sql2Cs.Variant<int> damage;
    public Sql2Cs.Variant<int> hardness;
    public Sql2Cs.Variant<int> speed;
    public Sql2Cs.Variant<int> attackspeed;
    /// <summary>
    /// A JSON true or false here is stored as 1 or 0, since Convert turns a bool into an int that
    /// way.
    /// </summary>
    public Sql2Cs.Variant<int> has_tower;
    public Sql2Cs.Variant<int> show_in_game;
    /// <summary>
    /// A string column accepts numbers too, written in invariant culture, so 5 becomes "5" and 0.5
    /// becomes "0.5".
    /// </summary>
    public Sql2Cs.Variant<string> upgrade_table;
    public Sql2Cs.Variant<string> vehicle_class;
    public Sql2Cs.Variant<int> equipment_set_id;
  }

  public class item {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> vehicle_id;
    public Sql2Cs.Variant<int> upgrade_tower;
    public Sql2Cs.Variant<int> upgrade_gun;
    public Sql2Cs.Variant<int> upgrade_armor;
    public Sql2Cs.Variant<int> upgrade_engine;
    public Sql2Cs.Variant<int> equipment_set_id;
    public Sql2Cs.Variant<int> eq_slot1_count;
    public Sql2Cs.Variant<int> eq_slot1_type;
    public Sql2Cs.Variant<int> eq_slot2_count;
    public Sql2Cs.Variant<int> eq_slot2_type;
    public Sql2Cs.Variant<int> eq_slot3_count;
    public Sql2Cs.Variant<int> eq_slot3_type;
    public Sql2Cs.Variant<int> eq_slot4_count;
    public Sql2Cs.Variant<int> eq_slot4_type;
  }

  public class levelup {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
    public Sql2Cs.Variant<int> xp;
    /// <summary>
    /// A missing reward reads as 0 through the implicit conversion; IsNull or GetValOrDefault tells
    /// it apart from a stored 0.
    /// </summary>
    public Sql2Cs.Variant<int> coins_reward;
    public Sql2Cs.Variant<int> money_reward;
    public Sql2Cs.Variant<int> coins_endgame_reward;
    public Sql2Cs.Variant<int> money_endgame_reward;
  }

  public class vehicle_group {
    public Sql2Cs.Variant<int> id;
    /// <summary>
    /// Load stores low_level and high_level as given and never compares them, so a row whose first
    /// value is larger still loads.
    /// </summary>
    public Sql2Cs.Variant<int> low_level;
    public Sql2Cs.Variant<int> high_level;
  }

  public class vehicle_upgrades {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name_id;
    public Sql2Cs.Variant<int> step;
    public Sql2Cs.Variant<int> armor;
    public Sql2Cs.Variant<int> damage;
    public Sql2Cs.Variant<int> attack_speed;
    public Sql2Cs.Variant<int> velocity;
    public Sql2Cs.Variant<int> price_coins;
    public Sql2Cs.Variant<int> price_money;
    public Sql2Cs.Variant<int> required_time;
  }

  public class bullet {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> power;
  }

  public class equipment_entry {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> type;
    /// <summary>
    /// The field named group matches the JSON member "group" exactly; renaming the field leaves the
    /// column empty on every row.
    /// </summary>
    public Sql2Cs.Variant<string> group;
    public Sql2Cs.Variant<string> condition;
    public Sql2Cs.Variant<int> enabled;
    public Sql2Cs.Variant<string> icon;
    public Sql2Cs.Variant<int> pack_size;
    public Sql2Cs.Variant<int> price;
    public Sql2Cs.Variant<int> vehicle_class_mask;
    public Sql2Cs.Variant<int> weapon_id;
  }

  public class equipment_set {
    public Sql2Cs.Variant<int> id;
    /// <summary>
    /// These three columns are loaded as plain text; nothing in the loader splits or parses them.
    /// </summary>
    public Sql2Cs.Variant<string> entries;
    public Sql2Cs.Variant<string> entries_count;
    public Sql2Cs.Variant<string> slot_types;
  }

  public class set_type {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
  }

  public class goods {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
    /// <summary>
    /// A JSON null here leaves the column empty: its implicit string is null, while ToString gives
    /// an empty string.
    /// </summary>
    public Sql2Cs.Variant<string> description;
    public Sql2Cs.Variant<string> type;
    public Sql2Cs.Variant<int> count;
    public Sql2Cs.Variant<int> money_price;
    public Sql2Cs.Variant<string> in_app_id;
    public Sql2Cs.Variant<string> image_icon;
  }

  public class stocks {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> vehicle_id;
    public Sql2Cs.Variant<string> description;
    public Sql2Cs.Variant<int> money_price;
    public Sql2Cs.Variant<int> fake_benefit;
  }

  public class starter_pack {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
    public Sql2Cs.Variant<string> inapp_id;
    public Sql2Cs.Variant<int> avaliable;
    public Sql2Cs.Variant<int> is_starter;
  }

  public class starter_pack_entry {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> starter_pack_id;
    public Sql2Cs.Variant<string> entry_type;
    public Sql2Cs.Variant<int> external_id;
    public Sql2Cs.Variant<int> count;
  }

  public class tasks {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> step_count;
    public Sql2Cs.Variant<int> coins_reward;
    public Sql2Cs.Variant<int> money_reward;
  }

  public class tutorials {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> prefabid;
    public Sql2Cs.Variant<int> affterbattle;
  }

  public class codex_entry {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> group;
    public Sql2Cs.Variant<int> show_in_game;
    public Sql2Cs.Variant<string> icon;
    public Sql2Cs.Variant<string> name_key;
    public Sql2Cs.Variant<string> text_key;
  }

  public class vehicle_collections {
    public Sql2Cs.Variant<int> id;
    /// <summary>
    /// Rows are keyed by id, not collection_id, so rows sharing a collection_id all load, while two
    /// rows sharing an id make the load throw.
    /// </summary>
    public Sql2Cs.Variant<int> collection_id;
    public Sql2Cs.Variant<string> collection_group;
    public Sql2Cs.Variant<string> type;
    public Sql2Cs.Variant<string> slots;
    public Sql2Cs.Variant<int> vehicle_id1;
    public Sql2Cs.Variant<int> vehicle_id2;
    public Sql2Cs.Variant<int> vehicle_id3;
    public Sql2Cs.Variant<int> vehicle_id4;
    public Sql2Cs.Variant<int> bonus_armor;
    public Sql2Cs.Variant<int> bonus_damage;
    public Sql2Cs.Variant<int> bonus_attack_speed;
    public Sql2Cs.Variant<int> bonus_velocity;
  }

  public class ads_chain {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<int> coins_reward;
    public Sql2Cs.Variant<int> money_reward;
  }
}
