// Stand-in for the outside JPGEncoder plug-in: encodes grey levels as a JPEG.
public class JPGEncoder
{
	public bool isDone;
	public float percentDone;

	public JPGEncoder(int[] grey, int width, int height, float quality)
	{
		throw new System.NotImplementedException("[image]");
	}

	public byte[] GetBytes()
	{
		throw new System.NotImplementedException("[image]");
	}
}
