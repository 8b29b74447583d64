/*
 * Models a grid of rotatable wire tiles and works out which ones carry power. The states array has
 * height+2 rows. Row 0 holds the heart tiles that must light up, and the public row r is stored at
 * array row r+1. The source tile is the first non-empty tile in the bottom row. After each
 * rotation, a breadth-first flood from the source recomputes every switchedOn flag. IsSolved
 * checks row 0 and compares it with a snapshot taken on the previous call, so it can tell when a
 * heart has newly lit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ElectricChainModel {
    public readonly int height;
    public readonly int width;
    private TileState[,] states;
    private int sourceColumn = -1;
    private List<TileState> oldHeartStates;

    // Rotations can only go clockwise
    private static byte RotateClockwise(byte directions) {
        // The mask uses Up=1, Right=2, Down=4, Left=8, and a left shift moves each connector one
        // step clockwise. Example: Up|Left = 9 shifts to 18; the OVERFLOW bit 16 is cleared and Up
        // is set, giving 3 = Up|Right.
        directions <<= 1;
        if ((directions & (byte)Direction.OVERFLOW) != 0) { // Check if Left
            directions ^= (byte)Direction.OVERFLOW;
            directions |= (byte)Direction.Up;
        }
        return directions;
    }
    
  
    public enum Direction: byte {
        Undefined = 0,
        Up = 1,
        Right = 2,
        Down = 4,
        Left = 8,
        OVERFLOW = 16
    };

    [Serializable]
    public enum TileType: byte {
        Empty,
        Corner,
        Straight,
        Trident,
        Cross,
        COUNT
    };

    public struct TileState {

        public TileType type;
        /// <summary>
        /// rotations counts turns modulo the tile's period. rotationsToWin counts down the turns
        /// still needed; a value of -1 is left untouched by RotateClockwise.
        /// </summary>
        public byte rotations;
        public byte directions;
        public bool switchedOn;
        public int rotationsToWin;

        public TileState(byte directions, byte rotations) {
            // The mask indexes tileTypeByDirections, so directions must lie in 0..15.
            type = tileTypeByDirections[directions];
            this.rotations = rotations;
            this.directions = directions;
            this.switchedOn = false;
            this.rotationsToWin = -1;
        }

        public void RotateClockwise() {
            directions = ElectricChainModel.RotateClockwise(directions);
            // The periods are Empty 1, Corner 4, Straight 2, Trident 4 and Cross 1, indexed by
            // TileType.
            rotations = (byte) ((rotations + 1) % periodByTileType[(byte) type]);
            if (rotationsToWin != -1) {
                // Counts down and wraps from 0 to period-1; for a Corner, 0 becomes 3.
                rotationsToWin = rotationsToWin > 0 ? rotationsToWin - 1 : periodByTileType[(byte) type] - 1;
            }
        }
    }

    public static byte[] periodByTileType = {1, 4, 2, 4, 1};
    /// <summary>
    /// Row d holds the {row, col} step for direction bit d: Up moves to row-1, Right to col+1, Down
    /// to row+1 and Left to col-1.
    /// </summary>
    public static int[,] offsets = {{-1, 0}, { 0, 1}, { 1, 0}, { 0,-1}};
    /// <summary>
    /// Indexed by the 4-bit mask; the binary notes read Left, Down, Right, Up from left to right.
    /// Masks with a single connector map to Empty.
    /// </summary>
    public static TileType[] tileTypeByDirections = {
            TileType.Empty  /*0000*/, TileType.Empty /*0001*/, TileType.Empty   /*0010*/, TileType.Corner   /*0011*/,
            TileType.Empty  /*0100*/, TileType.Straight/*0101*/, TileType.Corner /*0110*/, TileType.Trident /*0111*/,
            TileType.Empty/*1000*/, TileType.Corner   /*1001*/, TileType.Straight/*1010*/, TileType.Trident /*1011*/,
            TileType.Corner /*1100*/, TileType.Trident/*1101*/, TileType.Trident /*1110*/, TileType.Cross    /*1111*/
    };

    public ElectricChainModel(TileState[,] states) {
        oldHeartStates = new List<TileState>();
        // The two extra rows are the hidden heart row 0 and the source row height+1.
        this.height = states.GetLength(0) - 2;
        this.width = states.GetLength(1);
        this.states = states;
        
        // Scans the bottom row from left to right. If every tile there is empty, it falls back to
        // the middle column, for example column 2 when width is 5.
        for (int col = 0; col < width; col++) {
            if (states[height + 1, col].type != TileType.Empty) {
                sourceColumn = col;
                break;
            }
        }

        if (sourceColumn == -1) {
            sourceColumn = width / 2;
            Debug.LogError("No source columnt. Defaulting to: " + sourceColumn);
        }

        // Runs once here so switchedOn is already correct before the first rotation.
        PropagateFrom(height + 1, sourceColumn);
    }

    public int GetSourceColumn() {
        return sourceColumn;
    }

    // Returns how many clockwise rotations turn oldDirections into newDirections, or 4 if none does
    public static byte RotationDistance(byte oldDirections, byte newDirections) {
        // Example: RotationDistance(Right=2, Left=8) goes 2 to 4 to 8 and returns 2.
        for (byte i = 0; i < 4; ++i) { 
            if (oldDirections == newDirections) {
                return i;
            }
            oldDirections = RotateClockwise(oldDirections);
        }
        return 4; 
    }

    public bool IsSolved(AudioClip heartLightOn, SwitchableImage moon) {
        bool tileChanged = PlayHeartSoundIfNeeded(heartLightOn); // Must be called before setting the old states below.
        // Takes the snapshot of row 0 that the next call's sound check compares against.
        oldHeartStates.Clear();
        bool solved = true;
        for (int i = 0; i < width; ++i) {
            if (states[0, i].type != TileType.Empty && !states[0, i].switchedOn) {
                solved = false;
            }
            oldHeartStates.Add(states[0, i]);
        }
        // The moon flashes only when a heart has just lit but the puzzle is not yet solved.
        if (tileChanged && !solved) {
            moon.SwitchAndRestoreOld(); // Show the game is not finished yet.
        }
        return solved;
    }

    public TileState GetState(int row, int col) {
        return states[row + 1, col]; // We skip first line because it is not visible
    }

    public void RotateClockwise(int row, int col) {
        states[row + 1, col].RotateClockwise(); // We skip first line because it is not visible
        // Every rotation recomputes power for the whole grid, so paths broken by this turn go
        // dark.
        PropagateFrom(height + 1, sourceColumn);
    }

    private bool PlayHeartSoundIfNeeded(AudioClip heartLightOn) {
        // On the first call the snapshot is empty, so no sound plays. Otherwise the sound plays
        // once, for the first heart found to have newly switched on.
        if (oldHeartStates.Count <= 0) return false;
        for (int i = 0; i < width; i++) {
            if (oldHeartStates[i].switchedOn != states[0, i].switchedOn && states[0, i].switchedOn) {
                SoundManager.instance.PlayOneShot(heartLightOn);
                return true;
            }
        }
        return false;
    }

    private void PropagateFrom(int startRow, int startCol) {
        // Reset every switched on
        for (int i = 0, rows = states.GetLength(0); i < rows; ++i) {
            for (int j = 0, columns = states.GetLength(1); j < columns; ++j) {
                states[i, j].switchedOn = false;
            }   
        }
        Queue<int> frontList = new Queue<int>(width * (height + 2)); // It can fit all items in theory
        // turn row and col in index 
        states[startRow, startCol].switchedOn = true;
        // The row is packed above bit 16 and the column in the low bits. Decoding masks the column
        // with 0xFF, so columns must stay below 256.
        frontList.Enqueue((startRow << 16) + startCol);
        while (frontList.Count > 0) {
            int index = frontList.Dequeue();
            int row = index >> 16;
            int col = index & 0xFF;
            int directions = states[row, col].directions;
            for (int dir = 0; dir < 4; ++dir) {
                Direction direction = (Direction) (1 << dir);
                // Skips the sides where this tile has no connector.
                if ((directions & (byte) direction) == 0) { 
                    continue;
                }
                int newRow = row + offsets[dir, 0];
                int newCol = col + offsets[dir, 1];
                if (newRow < 0 || newRow >= (height+2) || newCol < 0 || newCol >= width) { 
                    continue; // Out of the model bounds
                }
                if (states[newRow, newCol].switchedOn) {
                    continue;  // Already turned on in this run
                }
                // The neighbour must have a connector facing back toward this tile for power to
                // pass.
                if ((states[newRow, newCol].directions & (byte) Opposite(direction)) == 0) { 
                    continue; // This is not compatible with current direction
                }
                // A tile is marked when it is enqueued, so each tile enters the queue at most
                // once.
                states[newRow, newCol].switchedOn = true;
                frontList.Enqueue(newRow << 16 | newCol);
            }
        }
    }

    private static Direction Opposite(Direction direction) {
        // Shifting by two bits gives the opposite side: Up 1 becomes 4 (Down) and Right 2 becomes
        // 8 (Left). Down 4 becomes 16 and Left 8 becomes 32; both are shifted back by 4, giving Up
        // 1 and Right 2.
        byte value = (byte) ((byte) direction << 2);
        if (value >= (byte)Direction.OVERFLOW) { 
            value >>= 4; 
        }
        return (Direction) value;
    }
}
