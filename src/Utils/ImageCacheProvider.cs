using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;

namespace MediaManager.Utils
{
	public interface IImageCacheProvider
	{
		Task<ImageSource> GetImageAsync(string url);
	}

	/// <summary>
	/// Downloads each web picture once into the pictures folder and loads it from there.
	/// </summary>
	public class ImageCacheProvider : IImageCacheProvider
	{
		static readonly HttpClient httpClient = new HttpClient();

		public async Task<ImageSource> GetImageAsync(string url)
		{
			var path = GetCachePath(url);
			if (!File.Exists(path))
			{
				var data = await httpClient.GetByteArrayAsync(url);
				Directory.CreateDirectory(FileUtils.PicturesFolder);
				File.WriteAllBytes(path, data);
			}
			return await Task.Run(() => ImageUtils.GetImageFromFile(path));
		}

		/// <summary>
		/// The file name is the address's hash, keeping its extension.
		/// </summary>
		static string GetCachePath(string url)
		{
			string hash;
			using (var sha1 = SHA1.Create())
				hash = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(url)).Select(b => b.ToString("x2")));
			return Path.Combine(FileUtils.PicturesFolder, hash + Path.GetExtension(new Uri(url).AbsolutePath));
		}
	}
}
