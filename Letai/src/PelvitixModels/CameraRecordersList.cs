/*
 * API response listing camera recorder items from the JSON "camera" array; VideoPageList binds it.
 */
using System.Collections.Generic;
using Letai.Api;
using Letai.Helpers;
using Newtonsoft.Json;

namespace Letai.PelvitixModels
{
	public class CameraRecordersList : ApiResponse
	{
		[JsonProperty("camera")]
		public List<CameraRecorderItem> Cameras { get; set; }
	}
}
