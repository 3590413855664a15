/*
 * Drives the client while it is connected. OnActivate registers a fixed set of operations with
 * OpManager, and OnDeactivate unregisters the same set by type. Incoming events follow this path:
 * OnEventReceive reads the type from the payload and checks that Instance knows it. It then
 * decodes the event with Data.ReadData, passing this object as IEventDataDb, and runs it through
 * Exec. The handlers in this class update items held by NetGame, forward scene events to
 * m_game.Scene, or change Rc's money. Operation responses go to OpManager, and disconnect status
 * codes switch the game to the disconnected state.
 */
using StaticData;
using ExitGames.Client.Photon;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Operations = MMO.Client.Unity.Operations;

namespace MMO.Client.Unity.GameStates
{
	public class Connected : IGameState, IEventDataDb
	{
		public static string s_strClientLogin;
		public static string s_strClientPassword;

		private NetGame m_game;

		/// <summary>
		/// Counts the events and responses received since the last OnActivate.
		/// </summary>
		private static int s_iCount = 0;

		public static IGameState Create(NetGame game)
		{
			return new Connected(game);
		}

		public GameState State
		{
			get { return GameState.Connected; }
		}

		protected Connected(NetGame game)
		{
			m_game = game;
		}

		public void OnActivate()
		{
			// Each registration here has a matching UnRegister in OnDeactivate, so an added
			// operation needs both.
			m_game.OpManager.Register(new Operations.EnterToWorld());
			m_game.OpManager.Register(new Operations.Move());
			m_game.OpManager.Register(new Operations.LookToPoint());
			m_game.OpManager.Register(new Operations.TryAttack());
			m_game.OpManager.Register(new Operations.CreateExplosion());
			m_game.OpManager.Register(new Operations.GetProperties());
			m_game.OpManager.Register(new Operations.TryPickUp());
            m_game.OpManager.Register(new Operations.Cl2Sv_CheatsDetected());
            m_game.OpManager.Register(new Operations.Cl2Sv_TryToRespawn());
            m_game.OpManager.Register(new Operations.Cl2Sv_ChangeAiState());
            m_game.OpManager.Register(new Operations.Cl2Sv_TryToChangeVehicle());

            m_game.OpManager.Register(new Operations.Cl2Rc_TryToRefreshEquipments());
            m_game.OpManager.Register(new Operations.Cl2Rc_TryToRefreshItems());
            

            // Resets the receive counter on each activation.
            s_iCount = 0;
		}

		public void OnDeactivate()
		{
			m_game.OpManager.UnRegister(EType.EnterToWorld);
			m_game.OpManager.UnRegister(EType.Move);
			m_game.OpManager.UnRegister(EType.LookToPoint);
			m_game.OpManager.UnRegister(EType.TryAttack);
			m_game.OpManager.UnRegister(EType.CreateExplosion);
			m_game.OpManager.UnRegister(EType.GetProperties);
			m_game.OpManager.UnRegister(EType.TryPickUp);
            m_game.OpManager.UnRegister(EType.Cl2Sv_CheatsDetected);
            m_game.OpManager.UnRegister(EType.Cl2Sv_TryToRespawn);
            m_game.OpManager.UnRegister(EType.Cl2Sv_ChangeAiState);
            m_game.OpManager.UnRegister(EType.Cl2Sv_TryToChangeVehicle);
            m_game.OpManager.UnRegister(EType.Cl2Rc_TryToRefreshEquipments);
            m_game.OpManager.UnRegister(EType.Cl2Rc_TryToRefreshItems);
		}

		/// <summary>
		/// Maps each event type to an EventHandler&lt;T&gt; that wraps one private handler here. An
		/// unlisted type returns null, which makes OnEventReceive log an error and return false.
		/// </summary>
		public IEventHandler Instance(EDataType type)
		{
			switch (type)
			{
				case EDataType.ItemSubscribed:
					return new EventHandler<ItemSubscribed>(OnEventItemSubscribed);

				case EDataType.ItemDestroyed:
					return new EventHandler<ItemDestroyed>(OnEventItemDestroyed);

				case EDataType.ItemUnsubscribed:
					return new EventHandler<ItemUnsubscribed>(OnEventItemUnsubscribed);

				case EDataType.Move:
					return new EventHandler<ItemMoved>(OnEventItemMoved);

				case EDataType.LookToPoint:
					return new EventHandler<ItemLookToPoint>(OnEventItemLookToPoint);

				case EDataType.ChangeState:
					return new EventHandler<ItemChangeState>(OnEventItemChangeState);

				case EDataType.Teleport:
					return new EventHandler<ItemTeleport>(OnEventItemTeleport);

				case EDataType.Properties:
					return new EventHandler<ItemProperties>(OnEventItemProperties);

				case EDataType.PropertiesChanged:
					return new EventHandler<ItemPropertiesChanged>(OnEventItemPropertiesChanged);

				case EDataType.SceneObjectReplication:
					return new EventHandler<SceneObjectReplication>(OnEventSceneObjectReplication);

				case EDataType.SceneObjectEvent:
					return new EventHandler<SceneObjectEvent>(OnEventSceneObjectEvent);

				case EDataType.CreateInteractor:
					return new EventHandler<CreateInteractor>(OnEventCreateInteractor);

				case EDataType.DestroyInteractor:
					return new EventHandler<DestroyInteractor>(OnEventDestroyInteractor);

				case EDataType.GameEnd:
                    return new EventHandler<GameEnd>(OnEventGameEnd);

                case EDataType.Sv2Cl_SpentMoney:
                    return new EventHandler<Sv2Cl_SpentMoney>(OnEvent_Sv2Cl_SpentMoney);

                case EDataType.WorldExited:
                    return new EventHandler<WorldExited>(OnEvent_WorldExited);
		
                case EDataType.Sv2Cl_DamagedTargets:
                    return new EventHandler<Sv2Cl_DamagedTargets>(OnEvent_DamagedTargets);

			}

			return null;
		}

		public void OnUpdate()
		{
		}

		public bool OnEventReceive(EventData eventData)
		{
			s_iCount++;

			// The handler is chosen by the Type entry in the parameters, not by the event code.
			var evnType = (EDataType)(eventData.Parameters[(byte)ParameterKey.Type]);
			// This runs first so that an unknown type is rejected before any decoding happens.
			var netEvnData = Instance(evnType);
			if (netEvnData == null)
			{
				m_game.GameListener.LogError(m_game, "Can't find handler for " + ((EDataType)eventData.Code).ToString());
				return false;
			}

			var evnData = MMO.Common.NetData.Data.ReadData(this, eventData.Parameters);
			if (evnData == null)
			{
				m_game.GameListener.LogError(m_game, "NET: Invalid reading event data! Event:" + ((EDataType)eventData.Code).ToString());
				return false;
			}

			// The result of Exec becomes this method's return value.
			return evnData.Exec();
		}

		public bool OnOperationResponse(OperationResponse operationResponse)
		{
			s_iCount++;

			// The operation code and return code are cast to the client enums and passed to
			// OpManager along with the parameters, and its answer is returned.
			return m_game.OpManager.OnOperationResponsed((EType)operationResponse.OperationCode, operationResponse.Parameters, (ReturnCode)operationResponse.ReturnCode);
		}

		public bool OnStatusChanged(StatusCode statusCode)
		{
			// The five disconnect codes call SetDisconnected and return true. Any other code
			// returns false, meaning not handled.
			switch (statusCode)
			{
				case StatusCode.Disconnect:
				case StatusCode.TimeoutDisconnect:
				case StatusCode.DisconnectByServer:
				case StatusCode.DisconnectByServerUserLimit:
				case StatusCode.DisconnectByServerLogic:
					m_game.SetDisconnected(statusCode);
					break;
				default:
					return false;
			}
			return true;
		}

		private void OnEventItemDestroyed(ItemDestroyed data)
		{
			Item item;
			// Events for unknown ids are dropped silently. This is the same in the other item
			// handlers.
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				// Stores whether RemoveItem reported that the item was removed.
				item.IsDestroyed = m_game.RemoveItem(item);
			}
		}

		private void OnEventItemSubscribed(ItemSubscribed data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				if (item.IsMine)
				{
					item.AddSubscribedInterestArea(data.m_interestAreaId);
					item.AddVisibleInterestArea(data.m_interestAreaId);
				}
				else
				{
					// A matching revision means the cached properties are current, so the area
					// becomes visible at once.
					if (data.m_propertiesRevision == item.PropertyRevision)
					{
						item.AddSubscribedInterestArea(data.m_interestAreaId);
						item.AddVisibleInterestArea(data.m_interestAreaId);
					}
					else
					{
						item.AddSubscribedInterestArea(data.m_interestAreaId);
						// A stale revision adds only the subscribed area and asks for fresh
						// properties. The visible area is not added here.
						item.GetProperties();
					}
					// Обновляем позицию
					UnityEngine.Vector3 pos = new UnityEngine.Vector3(data.m_positionX, data.m_positionY, data.m_positionZ);
					item.Teleport(pos, data.m_rotation);
				}
			}
			else
			{
				// A new id is built according to its type, and any type besides Avatar, Bullet and
				// Drop throws.
				switch ((EItemType)data.m_itemType)
				{
					case EItemType.Avatar:
						item = new ForeignItem(data.m_itemId, EItemType.Avatar, m_game, data.m_avatarsItemId, data.m_replication);
						break;
					case EItemType.Bullet:
						item = new Bullet(data.m_itemId, EItemType.Bullet, m_game, data.m_avatarsItemId, data.m_replication);
						break;
					case EItemType.Drop:
						item = new Drop(data.m_itemId, m_game, data.m_avatarsItemId, data.m_replication);
						break;
					default:
						throw new System.Exception("Unknown item type:{" + data.m_itemType + "}");
				}

				// Задаем позицию
				UnityEngine.Vector3 pos = new UnityEngine.Vector3(data.m_positionX, data.m_positionY, data.m_positionZ);
				item.Teleport(pos, data.m_rotation);

				// The item is positioned first, then added to the game, then given its interest
				// area.
				m_game.AddItem(item);
				item.AddSubscribedInterestArea(data.m_interestAreaId);

				// Only avatars request properties on creation. Bullets and drops get only the
				// replication dictionary passed to their constructors.
				if (data.m_itemType == (byte)EItemType.Avatar)
					item.GetProperties();
			}
		}

		private void OnEventItemUnsubscribed(ItemUnsubscribed data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				// The visible area is removed only when removing the subscribed area reports true.
				// The item is then removed from the game either way.
				if (item.RemoveSubscribedInterestArea(data.m_interestAreaId))
				{
					item.RemoveVisibleInterestArea(data.m_interestAreaId);
				}

				item.IsDestroyed = m_game.RemoveItem(item);
			}
		}
		
		private void OnEventItemMoved(ItemMoved data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				item.Move(data);
			}
		}

		private void OnEventItemLookToPoint(ItemLookToPoint data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				var lookTo = new UnityEngine.Vector3(data.m_fTargetX, data.m_fTargetY, data.m_fTargetZ);
				item.LookTo(lookTo);
			}
		}

		private void OnEventItemChangeState(ItemChangeState data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				item.OnChangeState((EItemStates)data.m_iNewState, (EItemStates)data.m_iOldState);
			}
		}

		private void OnEventItemTeleport(ItemTeleport data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				var target = new UnityEngine.Vector3(data.m_fTargetX, data.m_fTargetY, data.m_fTargetZ);
				item.Teleport(target, data.m_fRotation);
			}
		}

		private void OnEventItemProperties(ItemProperties data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				item.OnSetPropertiesFromSv(data.m_properties, data.m_revisionId);
			}
		}

		private void OnEventItemPropertiesChanged(ItemPropertiesChanged data)
		{
			Item item;
			if (m_game.TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
			{
				item.OnChangePropertiesFromSv(data.m_newValues, data.m_revisionId);
			}
		}

		private void OnEventSceneObjectReplication(SceneObjectReplication data)
		{
			m_game.Scene.OnReplicationEvent(data);
		}

		private void OnEventSceneObjectEvent(SceneObjectEvent data)
		{
			m_game.Scene.OnSceneObjectEvent(data);
		}


		private void OnEventCreateInteractor(CreateInteractor data)
		{
			m_game.Scene.OnCreateInteractor(data);
		}

		private void OnEventDestroyInteractor(DestroyInteractor data)
		{
			m_game.Scene.OnDestroyInteractor(data);
		}

		private void OnEventGameEnd(GameEnd data)
		{
			m_game.OnGameEnd(data);
		}

		private void OnEvent_Sv2Cl_SpentMoney(Sv2Cl_SpentMoney data)
		{
			// Subtracts the spent amount from the money held by the shared Rc instance.
			Rc.Instance.Money -= data.m_currentSpentMoney;
		}

        private void OnEvent_WorldExited(WorldExited data)
        {
            
        }

        private void OnEvent_DamagedTargets(Sv2Cl_DamagedTargets targetsInfo)
        {
            // Each target id is looked up as an Avatar, ids not found are skipped, and every found
            // target receives the same damage value.
            foreach (var targetId in targetsInfo.m_targets)
            {
                Item item;

                if (m_game.TryGetItem(EItemType.Avatar, targetId, out item))
                {
                    item.OnGetDamage.Invoke(item, targetsInfo.m_damage);
                }
            }
        }
    }
}
