/// <summary>
/// The grid coordinate of a knit block in the pattern texture; (-1, -1) stands for no block.
/// </summary>
public class Block {

	public int x;
	public int y;

	public Block() {
	}

	public Block(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
