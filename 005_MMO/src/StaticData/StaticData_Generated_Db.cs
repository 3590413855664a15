/*
 * Declares plain data classes, one per table, whose public fields each hold one column as a
 * Sql2Cs.Variant of that column's C# type; with no methods here, callers fill and read the fields
 * directly.
 */
namespace StaticData {
  public class interactor {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
    public Sql2Cs.Variant<float> max_time;
  }

  public class text {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> key;
    public Sql2Cs.Variant<string> ru;
    public Sql2Cs.Variant<string> en;
    public Sql2Cs.Variant<string> pl;
  }

  public class weapon {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
    public Sql2Cs.Variant<float> cooldown;
    public Sql2Cs.Variant<int> bullets_per_attack;
    public Sql2Cs.Variant<int> bullets_count;
    /// <summary>
    /// Both ids are plain ints, and nothing in these classes ties them to rows of another class.
    /// </summary>
    public Sql2Cs.Variant<int> bullet_id;
    public Sql2Cs.Variant<int> weapon_type_id;
    public Sql2Cs.Variant<float> scatter;
    public Sql2Cs.Variant<bool> is_alt;
  }

  public class weapon_type {
    public Sql2Cs.Variant<int> id;
    public Sql2Cs.Variant<string> name;
  }
}
