/*
 * Holds an editable array of piece templates, each a boolean shape map with a matching texture
 * map, and produces random pieces from them. The instance is loaded from Resources on the first
 * read of get and is cached after that. New templates are appended by resizing the array. Deletion
 * rebuilds the array without the given template. GetRandomPiece picks a template uniformly and
 * applies one of four rotations.
 */
using UnityEngine;
using System;

public class TetrisController : MonoBehaviour {
	
	[Serializable]
	public class PieceTemplate {
		public bool alive = false;
		public BoolMap shape = new BoolMap();
		public TextureMap blocks = new TextureMap();
	}
	
	[Serializable]
	public class BoolMap : Map2D<bool> {}

	[Serializable]
	public class TextureMap : Map2D<Texture2D> {}
	
	public PieceTemplate[] _pieceTemplates = new PieceTemplate[] {};
	public int blockSize = 15; 
	
	//Meta
	//---------------------------
	
	private static TetrisController instance = null;
	
	public static TetrisController get {
		get {
			if(instance == null) {
 				// If the asset is missing or not a TetrisController, the as-cast yields null and
 				// the Init call throws NullReferenceException.
 				instance = Resources.Load("PlayingHistory/EditMode/TetrisController", typeof(TetrisController)) as TetrisController;
				instance.Init(); 
			}
			return instance;
		}
	}
	
	protected void Init() {
	}
	
	//Properties
	//---------------------------
	
	public PieceTemplate[] pieceTemplates {
		get {
			return this._pieceTemplates;
		}
		protected set {
			_pieceTemplates = value;
		}
	}
	
	//Methods
	//---------------------------
	
	public void CreateNewPieceTemplate() {
		Array.Resize(ref _pieceTemplates, pieceTemplates.Length + 1);
		pieceTemplates[pieceTemplates.Length - 1] = new PieceTemplate();
	}
	
	public void DeletePieceTemplate(PieceTemplate template) {
		pieceTemplates = Array.FindAll(pieceTemplates, delegate(PieceTemplate current) {
			// Uses reference equality, so every slot that holds this same template object is
			// removed.
			return !(template == current);
		});
	}
	
	public Tetris.Piece GetRandomPiece() {
		// Range's exclusive upper bound gives indices from 0 to Length-1; an empty array throws
		// IndexOutOfRangeException.
		Tetris.Piece piece = new Tetris.Piece(pieceTemplates[UnityEngine.Random.Range(0, pieceTemplates.Length)]);
		if(piece != null) {
			// Four equally likely orientations: unchanged, one left turn, two left turns, or one
			// right turn.
			switch(UnityEngine.Random.Range(0, 4)) {
			case 0:
				break;
			case 1:
				piece.RotateLeft();
				break;
			case 2:
				piece.RotateLeft();
				piece.RotateLeft();
				break;
			case 3:
				piece.RotateRight();
				break;
			}
		}
		return piece;
	}
}
