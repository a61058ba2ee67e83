/*
 * Contract for asynchronously reducing an image stream's size, given a maxHeightOrWidth limit.
 */
using System.IO;
using System.Threading.Tasks;

namespace Core.Services
{
	public interface IImageProcessing
	{
		Task<Stream> ReduceImageSize (Stream image, int maxHeightOrWidth);
	}
}
