/*
 * Wraps a list of items of any type as IGameData, keeping the caller's list reference rather than
 * a copy.
 */
using System.Collections.Generic;

namespace WelbeBex.Data {
  public class BroadcastData<T> : IGameData {
    public List<T> m_Datas;

    public BroadcastData(List<T> datas) {
      this.m_Datas = datas;
    }
  }
}
