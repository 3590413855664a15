/*
 * Picks a tile prefab from the occupancy of the eight surrounding map cells and swaps it in as the
 * brush's child view. UpdateTile samples neighbours with this brush's name into a 3x3 grid, tests
 * the patterns in a fixed order and calls the matching state method. Each state method returns
 * false when the state is unchanged; otherwise FlipView destroys the old view and instantiates the
 * new prefab at the brush position, and the method then sets a Y rotation that turns the shared
 * prefab to face the right way.
 */
using UnityEngine;

namespace World {
	public class TileBrush : MonoBehaviour {
		public string m_name;
		public Transform m_hole;
		public Transform m_straight;
		public Transform m_cross;
		public Transform m_crossT;
		public Transform m_fill;
		public Transform m_end;
		public Transform m_turn;

		public string[] Neighbors;

		/// <summary>
		/// Currently shown prefab instance; null until the first FlipView.
		/// </summary>
		Transform m_currView;

		/// <summary>
		/// Compared by each state method so an unchanged shape does no work.
		/// </summary>
		public ETileState State { get; private set; }

		public bool UpdateTile(int x, int y, Map map) {
			// Indexed [x offset + 1, y offset + 1]; the centre [1,1] is never set and stays false.
			bool[,] pattern = new bool[3, 3];

			// Only brushes with this brush's name count; a non-null result marks that neighbour as
			// connected.
			pattern[2, 2] = map.GetTileBrush(x + 1, y + 1, m_name) != null;
			pattern[1, 2] = map.GetTileBrush(x    , y + 1, m_name) != null;
			pattern[2, 1] = map.GetTileBrush(x + 1, y    , m_name) != null;
			pattern[0, 0] = map.GetTileBrush(x - 1, y - 1, m_name) != null;
			pattern[1, 0] = map.GetTileBrush(x    , y - 1, m_name) != null;
			pattern[0, 1] = map.GetTileBrush(x - 1, y    , m_name) != null;
			pattern[2, 0] = map.GetTileBrush(x + 1, y - 1, m_name) != null;
			pattern[0, 2] = map.GetTileBrush(x - 1, y + 1, m_name) != null;

			// logic pattern to determine what tiles should be placed

			if (!pattern[1, 2] && !pattern[2, 1] && !pattern[1, 0] && !pattern[0, 1])
				return Hole();

			// Up to the Cross check only the four edge neighbours decide; diagonals are ignored.
			// E.g. a match only at y+1 gives an upward end, and none at all gave a hole just
			// above.
			if (pattern[1, 2] && !pattern[2, 1] && !pattern[1, 0] && !pattern[0, 1])
				return EndUp();
			if (!pattern[1, 2] && !pattern[2, 1] && pattern[1, 0] && !pattern[0, 1])
				return EndDown();

			if (pattern[1, 2] && !pattern[2, 1] && pattern[1, 0] && !pattern[0, 1])
				return StraightUp();
			if (!pattern[1, 2] && pattern[2, 1] && !pattern[1, 0] && !pattern[0, 1])
				return EndRight();
			if (!pattern[1, 2] && !pattern[2, 1] && !pattern[1, 0] && pattern[0, 1])
				return EndLeft();
			if (!pattern[1, 2] && pattern[2, 1] && !pattern[1, 0] && pattern[0, 1])
				return StraightLeft();

			// Cross needs all four edges and no diagonals, while Fill below needs all eight set.
			if (!pattern[2, 2] && pattern[1, 2] && pattern[2, 1] &&
				!pattern[0, 0] && pattern[1, 0] && pattern[0, 1] &&
				!pattern[2, 0] && !pattern[0, 2])
				return Cross();

			if (pattern[1, 2] && pattern[2, 1] && !pattern[1, 0] && pattern[0, 1])
				return CrossTUp();
			if (!pattern[1, 2] && pattern[2, 1] && pattern[1, 0] && pattern[0, 1])
				return CrossTDown();
			if (pattern[1, 2] && !pattern[2, 1] && pattern[1, 0] && pattern[0, 1])
				return CrossTLeft();
			if (pattern[1, 2] && pattern[2, 1] && pattern[1, 0] && !pattern[0, 1])
				return CrossTRight();

			if (!pattern[1, 2] && pattern[2, 1] && pattern[1, 0] && !pattern[0, 1])
				return TurnRight();
			if (!pattern[1, 2] && !pattern[2, 1] && pattern[1, 0] && pattern[0, 1])
				return TurnLeft();
			if (pattern[1, 2] && pattern[2, 1] && !pattern[1, 0] && !pattern[0, 1])
				return TurnUp();
			if (pattern[1, 2] && !pattern[2, 1] && !pattern[1, 0] && pattern[0, 1])
				return TurnDown();

			if (pattern[2, 2] && pattern[1, 2] && pattern[2, 1] &&
				pattern[0, 0] && pattern[1, 0] && pattern[0, 1] &&
				pattern[2, 0] && pattern[0, 2])
				return Fill();
			// Reached only when all four edges are set and the diagonals are neither all set nor
			// all clear; the view is left as it is.
			return false;
		}

		/// <summary>
		/// Returning true tells the caller of UpdateTile that a new view was built.
		/// </summary>
		private bool Fill() {
			if (State == ETileState.FILL) return false;
			FlipView(m_fill, ETileState.FILL);
			return true;
		}

		private bool TurnDown() {
			if (State == ETileState.TURN_DOWN) return false;
			FlipView(m_turn, ETileState.TURN_DOWN);
			// Rotation must come after FlipView, since m_currView is replaced there; setting it
			// first would rotate the view about to be destroyed.
			this.m_currView.localRotation = Quaternion.Euler(0, 90, 0);
			return true;
		}

		private bool TurnUp() {
			if (State == ETileState.TURN_UP) return false;
			FlipView(m_turn, ETileState.TURN_UP);
			this.m_currView.localRotation = Quaternion.Euler(0, 180, 0);
			return true;
		}

		private bool TurnLeft() {
			if (State == ETileState.TURN_LEFT) return false;
			FlipView(m_turn, ETileState.TURN_LEFT);
			return true;
		}

		private bool TurnRight() {
			if (State == ETileState.TURN_RIGHT) return false;
			FlipView(m_turn, ETileState.TURN_RIGHT);
			this.m_currView.localRotation = Quaternion.Euler(0, -90, 0);
			return true;
		}

		private bool CrossTRight() {
			if (State == ETileState.CROSS_T_RIGHT) return false;
			FlipView(m_crossT, ETileState.CROSS_T_RIGHT);
			this.m_currView.localRotation = Quaternion.Euler(0, -90, 0);
			return true;
		}

		private bool CrossTLeft() {
			if (State == ETileState.CROSS_T_LEFT) return false;
			FlipView(m_crossT, ETileState.CROSS_T_LEFT);
			this.m_currView.localRotation = Quaternion.Euler(0, 90, 0);
			return true;
		}

		private bool CrossTDown() {
			if (State == ETileState.CROSS_T_DOWN) return false;
			FlipView(m_crossT, ETileState.CROSS_T_DOWN);
			return true;
		}

		private bool CrossTUp() {
			if (State == ETileState.CROSS_T_UP) return false;
			FlipView(m_crossT, ETileState.CROSS_T_UP);
			this.m_currView.localRotation = Quaternion.Euler(0, 180, 0);
			return true;
		}

		private bool Cross() {
			if (State == ETileState.CROSS) return false;
			FlipView(m_cross, ETileState.CROSS);
			return true;
		}

		private bool EndRight() {
			if (State == ETileState.END_RIGHT) return false;
			FlipView(m_end, ETileState.END_RIGHT);
			this.m_currView.localRotation = Quaternion.Euler(0, 180, 0);
			return true;
		}

		private bool EndLeft() {
			if (State == ETileState.END_LEFT) return false;
			FlipView(m_end, ETileState.END_LEFT);
			return true;
		}

		private bool Hole() {
			if (State == ETileState.HOLE) return false;
			FlipView(m_hole, ETileState.HOLE);
			return true;
		}

		private bool EndUp() {
			if (State == ETileState.END_UP) return false;
			FlipView(m_end, ETileState.END_UP);
			this.m_currView.localRotation = Quaternion.Euler(0, 90, 0);
			return true;
		}

		private bool EndDown() {
			if (State == ETileState.END_DOWN) return false;
			FlipView(m_end, ETileState.END_DOWN);
			this.m_currView.localRotation = Quaternion.Euler(0, -90, 0);
			return true;
		}

		private bool StraightUp() {
			if (State == ETileState.STRAIGHT_UP) return false;
			FlipView(m_straight, ETileState.STRAIGHT_UP);
			this.m_currView.localRotation = Quaternion.Euler(0, 90, 0);
			return true;
		}

		private bool StraightLeft() {
			if (State == ETileState.STRAIGHT_LEFT) return false;
			FlipView(m_straight, ETileState.STRAIGHT_LEFT);
			this.m_currView.localRotation = Quaternion.Euler(0, 0, 0);
			return true;
		}

		/// <summary>
		/// State is recorded first; DestroyImmediate removes the old child at once. The new
		/// instance is parented and moved to the brush position but keeps the prefab's own rotation
		/// unless the caller sets one.
		/// </summary>
		protected virtual void FlipView(Transform pref, ETileState state) {
			State = state;
			if (this.m_currView != null)
				DestroyImmediate(this.m_currView.gameObject);
			this.m_currView = Instantiate(pref);
			this.m_currView.parent = transform;
			this.m_currView.position = this.transform.position;
		}

		void Start() {
		}
	}
}
