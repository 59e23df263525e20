/*
 * Groups the two blocks of one difference, tracks whether it has been found and decides how the
 * pair reacts. DISSAPEAR fades out both blocks, PAIR fades out the visible block, and PAIR_SHOW
 * leaves it as is. A click on the invisible sibling fades that sibling in.
 */
using UnityEngine;

public class DifferenceBlocks : MonoBehaviour {
	public enum DifferenceBlocksType {DISSAPEAR=0, PAIR=1, PAIR_SHOW=2};
	
	public DifferenceBlocksType type = DifferenceBlocksType.PAIR;
	public GameObject[] blocks = new GameObject[2];
	
	private bool solved = false;
	
	private DifferenceBlock invisiblePairBlock;
	private DifferenceBlock visiblePairBlock;
	
	// Use this for initialization
	void Start () {
		// The block not flagged invisibleSibling is taken as the visible one. If blocks[0] is not
		// flagged, blocks[1] is assumed to be the invisible one without a check.
		if (type == DifferenceBlocksType.PAIR || type == DifferenceBlocksType.PAIR_SHOW) {
			invisiblePairBlock = blocks[0].GetComponent(typeof(DifferenceBlock)) as DifferenceBlock;
			if (!invisiblePairBlock.IsInvisibleSibling()) {
				visiblePairBlock = invisiblePairBlock;
				invisiblePairBlock = blocks[1].GetComponent(typeof(DifferenceBlock)) as DifferenceBlock;
			} else {
				visiblePairBlock = blocks[1].GetComponent(typeof(DifferenceBlock)) as DifferenceBlock;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public bool IsSolved() {
		return solved;
	}
	
	public void HideBoth() {
		foreach (GameObject block in blocks) {
			DifferenceBlock blockScript = block.GetComponent(typeof(DifferenceBlock)) as DifferenceBlock;
			blockScript.Hide();
		}
	}
	
	public void ChildClicked() {
		if (type == DifferenceBlocksType.DISSAPEAR) {
			HideBoth();
		} else if (type == DifferenceBlocksType.PAIR) {
			visiblePairBlock.Hide();
		}
		
		// Set after either kind of click, so any later click on this pair is penalised by
		// DifferenceBlock.Clicked.
		solved = true;
	}
	
	public void ChildClicked(bool isInvisibleSibling) {
		invisiblePairBlock.Show();
		solved = true;
	}
	
	public bool Verify() {
		if (blocks.Length != 2) {
			return false;
		}
		
		foreach (GameObject block in blocks) {
			if (block == null) {
				return false;
			}
		}
		
		return true;
	}
}
