/*
 * Hands out sprite sorting orders per fish kind, so each kind's fish stack within their own band.
 * Each kind with a layer maps to a FishLayer holding a base order and a counter. Every request for
 * that kind returns the counter and advances it by 2, wrapping to the base before base+100, so a
 * band cycles through 50 values. ClearLayer rewinds every counter to its base.
 */
using UnityEngine;
using WelbeBex;

namespace WelbeBex
{
	public class FishLayerManager {
		private const int ORDER_RANGE = 100;
		private const int ORDER_STEP = 2;
		/// <summary>
		/// Higher than any order createLayers can produce: the highest base is 7000, whose orders
		/// stop at 7098.
		/// </summary>
		public const int TOP_LAYER_ORDER = 8000;
		/// <summary>
		/// Array size; entries for kinds that createLayers does not assign stay null.
		/// </summary>
		private const int TOTAL_FISH_KINDS = 37; // enum(FishBase.enumFishKind) max

		private FishLayer[] layers;

		public FishLayerManager() {
			createLayers();
		}

		/// <summary>
		/// Bases are at least 100 apart and each layer stays below base+100, so bands with
		/// different bases never overlap.
		/// </summary>
		private void createLayers() {
			layers = new FishLayer[TOTAL_FISH_KINDS];
			layers[(int)FishBase.enumFishKind.Fish_JM]	= new FishLayer(1100, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_CC]	= new FishLayer(1200, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_XC]	= new FishLayer(1300, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_HB]	= new FishLayer(1400, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_SZ]	= new FishLayer(1500, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_BM]	= new FishLayer(1600, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_CY]	= new FishLayer( 400, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_QY]	= new FishLayer(1700, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_ZY]	= new FishLayer(1800, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_DL]	= new FishLayer(1900, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_HG]	= new FishLayer(2000, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_HWZ]	= new FishLayer(2100, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_LQ]	= new FishLayer(2200, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_LY]	= new FishLayer(5100, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_QJ]	= new FishLayer(5200, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_KJ]	= new FishLayer(5300, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_WG]	= new FishLayer(5400, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_FW]	= new FishLayer(5500, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_GLW]	= new FishLayer(5600, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_MGY]	= new FishLayer(5700, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_BL]	= new FishLayer(5800, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_BETA]= new FishLayer(5900, ORDER_RANGE, ORDER_STEP);

			layers[(int)FishBase.enumFishKind.Fish_XM]	= new FishLayer(6000, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_XinX] = new FishLayer(6100, ORDER_RANGE, ORDER_STEP);
			// Four kinds share base 7000 but each has its own counter, so fish of those kinds can
			// receive equal orders.
			layers[(int)FishBase.enumFishKind.Fish_BS]	= new FishLayer(7000, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_ZX]	= new FishLayer(7000, ORDER_RANGE, ORDER_STEP);

			layers[(int)FishBase.enumFishKind.Fish_BOOMCRAB] = new FishLayer(7000, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_FTRIAL] = new FishLayer(7000, ORDER_RANGE, ORDER_STEP);
			// Boss layers
			layers[(int)FishBase.enumFishKind.Fish_KT]	= new FishLayer(100, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_Q]	= new FishLayer(200, ORDER_RANGE, ORDER_STEP);
			layers[(int)FishBase.enumFishKind.Fish_Boss3]	= new FishLayer(6200, ORDER_RANGE, ORDER_STEP);
		}

		/// <summary>
		/// Null entries are skipped; every assigned layer returns to its base.
		/// </summary>
		public void ClearLayer() {
			int size = layers.Length;

			for (int i = 0; i < size; i++) {
				if (layers[i] != null) {
					layers[i].Clear();
				}
			}
		}

		public int GetFishLayerOrder(FishBase.enumFishKind kind) {
			int fishKind = (int)kind;

			// Keeping only the low seven bits lets a bonus-flagged kind use the layer of its plain
			// kind; e.g. 0x85 becomes 5.
			fishKind &= 0x7F; //remove flag of bonus fish

			// A kind without a layer logs an error and gets order 0 instead of throwing.
			if (layers[fishKind] == null) {
				Utility.Debug.Log("LayerMgr - not found the fish layer: " + kind, Utility.Debug.ENUM_LOG_MODE.ERROR);
				return 0;
			}

			return layers[fishKind].GetOrder();
		}

		/// <summary>
		/// Cyclic order allocator: returns base, base+step and so on, wrapping before base+range.
		/// </summary>
		private class FishLayer {
			private int _initOrder;             /// The init sorting order of this layer
			private int _range;                 /// The accumulation range to decide whether to return to initOrder
			private int _step;                  /// The accumulation step

			private int _order;

			public FishLayer(int layer, int range, int step) {
				_initOrder = layer;
				_range = range;
				_step = step;

				_order = _initOrder;
			}

			public void Clear() {
				// The next GetOrder returns the base again.
				_order = _initOrder;
			}

			public int GetOrder() {
				// The wrap is checked before handing out a value. With base 1100, calls return
				// 1100, 1102, …, 1198, then 1100 again, because the counter has reached 1200.
				if (_order >= _initOrder + _range) {
					_order = _initOrder;
				}

				int ret = _order;
				_order += _step;

				return ret;
			}
		}
	}
}
