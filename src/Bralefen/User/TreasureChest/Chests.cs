/*
 * Keeps an ordered list of treasure chests plus a dictionary from each chest's own index to its
 * position in that list, so lookups by chest index don't scan the list. Appending records only the
 * new position, but removal and insertion at the front shift positions and so rebuild the whole
 * dictionary. Update and lookup go through the dictionary and log a warning on a miss; GetChest
 * then returns a new empty chest instead of null.
 */
using System.Collections.Generic;
using Ishtar;


namespace Bralefen.User.TreasureChest
{
    //abstract all treasureChest in backPack
    public class Chests
    {
        //key: treasureChest index, not array index, value : array index
        Dictionary<uint, uint>                 m_chestsIsExist = new Dictionary<uint, uint>();
        List<TreasureChest>                    m_chestsArray = new List<TreasureChest>();

        public Chests()
        {
        }

        public bool IsExist( uint chestIndex )
        {
            return m_chestsIsExist.ContainsKey( chestIndex );
        }

        // push the chest to the end of array
        public void AddChest( TreasureChest chest )
        {
            m_chestsArray.Add( chest );
            // For a list [A,B,C], adding D stores D.index mapped to 3. A chest index that is
            // already present makes Dictionary.Add throw after the chest has been appended to the
            // list.
            m_chestsIsExist.Add( chest.index, (uint)( m_chestsArray.Count - 1 ) );
        }

        // remove the chest from the array
        public void RemoveChest( TreasureChest chest )
        {
            uint arrayIndex = 0;
            // the chest is not exist
            if( !m_chestsIsExist.TryGetValue( chest.index, out arrayIndex ) )
                return;

            // the array is empty
            if( arrayIndex >= m_chestsArray.Count )
                return;

            m_chestsIsExist.Remove( chest.index );
            // Removing from the middle shifts later chests down; removing position 1 of [A,B,C]
            // moves C from 2 to 1, so every stored position must be recomputed.
            m_chestsArray.RemoveAt( (int)arrayIndex );
            // reinit the chests array
            ResetChestsIsExist();
        }

        // push the chest to the front of array
        public void UnshiftChest( TreasureChest chest )
        {
           // Inserting at 0 moves every existing chest up by one position, so the map is rebuilt
           // rather than patched.
           m_chestsArray.Insert( 0, chest );
           ResetChestsIsExist();
        }

        // upate chest attribute
        public void UpdateChest( TreasureChest chest )
        {
            uint arrayIndex = 0;
            if( !m_chestsIsExist.TryGetValue( chest.index, out arrayIndex ) )
            {
                Tracer.WriteWarn("GetChest chest index : " + chest.index + " error?! " );
                return;
            }
            if( arrayIndex >= m_chestsArray.Count )
            {
                Tracer.WriteWarn("GetChest chest arrayIndex : " + arrayIndex + " error?! " );
                return;
            }
            // The slot is found by the new chest's own index, so the replacement keeps the same
            // position in the list.
            m_chestsArray[(int)arrayIndex] = chest;
        }

        // get the chest form the chests array
        public TreasureChest GetChest( uint chestIndex )
        {
            TreasureChest chest = new TreasureChest();
            uint arrayIndex = 0;
            if( !m_chestsIsExist.TryGetValue( chestIndex, out arrayIndex ) )
            {
                Tracer.WriteWarn("GetChest chest index : " + chestIndex + " error?! " );
                return chest;
            }
            if( arrayIndex >= m_chestsArray.Count )
            {
                Tracer.WriteWarn("GetChest chest arrayIndex : " + arrayIndex + " error?! " );
                return chest;
            }
            return m_chestsArray[(int)arrayIndex];
        }

        public List<TreasureChest> Get()
        {
            // Returns the live list itself; changes made through it bypass the index map.
            return m_chestsArray;
        }

        /// <summary>
        /// Clears the map and re-adds each chest's index with its current list position.
        /// </summary>
        private void ResetChestsIsExist()
        {
            m_chestsIsExist.Clear();
            for( int i = 0; i < m_chestsArray.Count; ++i )
            {
                m_chestsIsExist.Add( m_chestsArray[i].index, (uint)i );
            }
        }
    }
}
