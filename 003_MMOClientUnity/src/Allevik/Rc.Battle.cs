using System;
using System.Collections.Generic;
using MMO.Common.NetData;

namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The battle part of the account: the request for a battle, the server's answer (which game
    /// server and level to join), and the equipment that the vehicles carry into battle.
    /// </summary>
    public partial class Rc
    {
        /// <summary>
        /// The game server's host ("address:port") and the level to load.
        /// </summary>
        public event Action<string, string> OnRequestJoinGame;

        partial void RegisterBattleOperations(OperationsManager opManager)
        {
            opManager.Register(new Operations.GameRequest());
        }

        partial void OnRc2Cl_JoinGame(Rc2Cl_JoinGame data)
        {
            if (OnRequestJoinGame != null)
                OnRequestJoinGame(data.m_host, data.m_levelName);
        }

        /// <summary>
        /// Whether the vehicle carries any equipment to fight with.
        /// </summary>
        public bool HasVehicleEquiped(int vehicleId)
        {
            Dictionary<int, VehicleSlotEqipment> equipment;
            if (!VehiclesEquipments.TryGetValue(vehicleId, out equipment))
                return false;
            foreach (var slot in equipment.Values)
            {
                if (slot.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets how many of an equipment the vehicle carries (spent in battle).
        /// </summary>
        public void UpdateVehicleEquip(int vehicleId, int equipmentId, int count)
        {
            Dictionary<int, VehicleSlotEqipment> equipment;
            if (!VehiclesEquipments.TryGetValue(vehicleId, out equipment))
                return;
            VehicleSlotEqipment slot;
            if (equipment.TryGetValue(equipmentId, out slot))
                slot.Count = count;
        }
    }
}
