/*
 * Keeps, as a list of hex strings, which commands a login grade may run, one bit per command.
 * MakePlainData builds LoginGradeData.CommandCount blocks of 32 hex characters (16 bytes). Every
 * byte is zero except the first byte of block 0, which is set to FF and is the marker that
 * IsNewFormat tests. IsExecutableCommand and SetExecutableCommand turn a numeric command id into a
 * block, byte and bit. They never touch block 0 and use only the first 15 bytes of each later
 * block. IsValid checks the block count, each block's length and that every character pair is hex.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PbxCommunicator.DataController
{
    public class CommandBitmap : List<string>
    {
        public CommandBitmap()
        {
        }

        /// <summary>
        /// Copies the other bitmap's block strings. SetExecutableCommand replaces a block with a
        /// new string instead of editing it, so later changes to either bitmap do not show in the
        /// other.
        /// </summary>
        public CommandBitmap(CommandBitmap bitmap)
        {
            AddRange(bitmap);
        }

        /// <summary>
        /// Appends to whatever is already in the list and does not clear it, so call it on an empty
        /// bitmap to get exactly CommandCount blocks.
        /// </summary>
        public void MakePlainData()
        {
            for (int blockIndex = 0; blockIndex < LoginGradeData.CommandCount; blockIndex++)
            {
                string block = string.Empty;
                for (int byteIndex = 0; byteIndex < 16; byteIndex++)
                {
                    byte writeByte = 0x00;
                    
                    // The first byte of block 0 becomes FF and every other byte stays 00, so every
                    // command starts as not executable.
                    if (blockIndex == 0 && byteIndex == 0)
                    {
                        writeByte = 0xFF;
                    }

                    block += string.Format("{0:X2}", writeByte);
                }

                this.Add(block);
            }
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals. A null argument throws on the
        /// Count access.
        /// </summary>
        public bool Equals(CommandBitmap bitmap)
        {
            if (this.Count != bitmap.Count)
            {
                return false;
            }

            // Starts at 1 because block 0 holds the format marker rather than command bits, so two
            // bitmaps that differ only there still compare equal.
            for (int blockIndex = 1; blockIndex < this.Count; blockIndex++)
            {
                if (!this[blockIndex].Equals(bitmap[blockIndex]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// このクラスのデータの妥当性を返す
        /// </summary>
        public bool IsValid
        {
            get
            {
                // An empty bitmap, or one with any other block count, is invalid before any block
                // is inspected.
                if (this.Count != LoginGradeData.CommandCount)
                {
                    return false;
                }

                foreach (string block in this)
                {
                    if (block.Length != 32)
                    {
                        return false;
                    }

                    // Each two-character pair must parse as a hex byte, and one failing pair makes
                    // the whole bitmap invalid.
                    for (int streamIndex = 0; streamIndex < 32;  streamIndex += 2)
                    {
                        string byteStream = block.Substring(streamIndex, 2);

                        try
                        {
                            byte.Parse(byteStream, NumberStyles.HexNumber);
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public bool IsNewFormat
        {
            get
            {
                try
                {
                    // An empty bitmap or a block 0 shorter than two characters throws inside the
                    // try and yields false, as does any first byte other than FF.
                    return byte.Parse(this[0].Substring(0, 2), NumberStyles.HexNumber) == 0xFF;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool IsExecutableCommand(string commandId)
        {
            try
            {
                // Example: id "130" gives byte 16 overall, block 16/15+1 = 2, byte 16%15 = 1 and
                // bit 130%8 = 2. The result is therefore bit 2 of the pair at characters 2–3 of
                // block 2. Each block carries 15×8 = 120 commands and its 16th byte is never used.
                int bitPosition = int.Parse(commandId);
                int byteTotalPosition = bitPosition / 8;
                int blockIndex = (byteTotalPosition / 15 + 1);
                int streamIndex = (byteTotalPosition % 15);
                int byteBitPosition = bitPosition % 8;

                // A non-numeric id or a block index past the end throws and is reported as not
                // executable.
                string writeBlock = this[blockIndex];

                // The shift binds tighter than the mask, so this reads (byte >> bit) & 1.
                return ((byte.Parse(writeBlock.Substring(streamIndex * 2, 2), NumberStyles.HexNumber) >> byteBitPosition & 0x01) == 0x01);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// メニューＩＤと実行可能状態を変更する。
        /// </summary>
        /// <param name="commandId">変更対象のメニューＩＤ</param>
        /// <param name="executable">実行可能状態ならtrue, 不可なら false</param>
        public void SetExecutableCommand(string commandId, bool executable)
        {
            // Uses the same mapping as IsExecutableCommand but has no try, so a non-numeric id or
            // an id past the last block throws to the caller.
            int bitPosition = int.Parse(commandId);
            int byteTotalPosition = bitPosition / 8;
            int blockIndex = (byteTotalPosition / 15 + 1);
            int streamIndex = (byteTotalPosition % 15);
            int byteBitPosition = bitPosition % 8;

            string writeBlock = this[blockIndex];
            List<byte> byteArray = new List<byte>();
            
            // Decodes the whole block into bytes, changes one bit, then re-encodes it. A block of
            // odd length throws in Substring.
            for (int iIndex = 0; iIndex < writeBlock.Length; iIndex += 2)
            {
                string byteStream = writeBlock.Substring(iIndex, 2);
                byteArray.Add(byte.Parse(byteStream, NumberStyles.HexNumber));
            }

            if (executable)
            {
                byteArray[streamIndex] |= (byte)(0x01 << byteBitPosition);
            }
            else
            {
                // The complemented mask clears only the target bit and leaves the other seven bits
                // of the byte unchanged.
                byteArray[streamIndex] &= (byte)~(0x01 << byteBitPosition);
            }

            string newBlock = string.Empty;
            foreach (byte writableByte in byteArray)
            {
                newBlock += string.Format("{0:X2}", writableByte);
            }
            // The block is written back as uppercase hex in the same format that MakePlainData
            // produces.
            this[blockIndex] = newBlock;
        }
    }
}
