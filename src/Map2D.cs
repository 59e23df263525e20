using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A grid of rows x columns cells; row 0 is the top row and column 0 the left column. The cells
/// are kept row by row in one array, so the grid can be stored as inspector data.
/// </summary>
[Serializable]
public class Map2D<T> : IEnumerable<T> {
	public int rows;
	public int columns;
	public T[] cells;

	public Map2D() : this(0, 0) {
	}

	public Map2D(int rows, int columns) {
		this.rows = rows;
		this.columns = columns;
		cells = new T[rows * columns];
	}

	public T this[int row, int column] {
		get {
			return cells[row * columns + column];
		}
		set {
			cells[row * columns + column] = value;
		}
	}

	/// <summary>
	/// Turns the grid a quarter clockwise as drawn (rows downwards): the top-left cell becomes the
	/// top-right one, matching Tetris.Block.RotateRight, which adds 90 degrees.
	/// </summary>
	public void RotateRight() {
		T[] rotated = new T[cells.Length];
		for(int row = 0; row < rows; row++) {
			for(int column = 0; column < columns; column++) {
				rotated[column * rows + (rows - 1 - row)] = this[row, column];
			}
		}
		SetRotated(rotated);
	}

	/// <summary>
	/// Turns the grid a quarter anticlockwise: the top-left cell becomes the bottom-left one.
	/// </summary>
	public void RotateLeft() {
		T[] rotated = new T[cells.Length];
		for(int row = 0; row < rows; row++) {
			for(int column = 0; column < columns; column++) {
				rotated[(columns - 1 - column) * rows + row] = this[row, column];
			}
		}
		SetRotated(rotated);
	}

	private void SetRotated(T[] rotated) {
		int oldRows = rows;
		rows = columns;
		columns = oldRows;
		cells = rotated;
	}

	public bool Contains(T item) {
		return Array.IndexOf(cells, item) >= 0;
	}

	public IEnumerator<T> GetEnumerator() {
		foreach(T cell in cells) {
			yield return cell;
		}
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
