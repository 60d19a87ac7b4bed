/*
 * Holds the per-level log lists under AppFacde.ClientError and turns on error uploading when
 * constructed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalmedex.NX{
	public class ClientErrorProxy : BaseProxy {
		public Dictionary<string, List<LoginData>> data = new Dictionary<string, List<LoginData>>();
		public ClientErrorProxy () : base(AppFacde.ClientError)
		{
			ClientErrorManager.Instance.SetUpload(true);
		}

	}
}
