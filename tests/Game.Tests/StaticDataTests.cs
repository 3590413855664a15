/*
 * Checks that the static data tables load and resolve rows by id, including a weapon's bullet_id
 * resolving to a bullet row, and that a Variant reads as null until a value is assigned.
 */
using Xunit;

namespace Game.Tests
{
    public class StaticDataTests
    {
        [Fact]
        public void TheDataFileLoadsAndRowsAreFoundById()
        {
            var vehicle = StaticDb.Instance.vehicle[2];
            Assert.Equal(2, vehicle.id.Value);
            Assert.False(string.IsNullOrEmpty(vehicle.name.Value));
            Assert.True(StaticDb.Instance.weapon.ContainsKey(1));
            // Cross-table check: the weapon's bullet_id must be a key in the bullet table.
            Assert.Equal(StaticDb.Instance.weapon[1].bullet_id.Value, StaticDb.Instance.bullet[StaticDb.Instance.weapon[1].bullet_id.Value].id.Value);
        }

        [Fact]
        public void AVariantWithoutAValueIsNull()
        {
            var empty = new Sql2Cs.Variant<int>();
            Assert.True(empty.IsNull);
            Assert.Equal(-1, empty.GetValOrDefault(-1));
            Assert.Equal("", empty.ToString());

            var record = StaticDb.InstantiateVehicleRecord;
            // A newly instantiated record starts with damage unset.
            Assert.True(record.damage.IsNull);
            record.damage.Value = 25;
            Assert.False(record.damage.IsNull);
            Assert.True(record.damage > 2);
        }
    }
}
