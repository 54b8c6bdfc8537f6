using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyvanix.AppSteroid.Util;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Services
{
	/// <summary>
	/// Provisioning (which backend host serves this application) and the list of resources deleted
	/// on the backend.
	/// </summary>
	public class UtilityService
	{
		protected Client client;

		public UtilityService(Client client)
		{
			this.client = client;
		}

		/// <summary>
		/// Asks FAS.ProvisioningEndPoint for the host that serves the application uuid in the given
		/// environment: GET {end point}provisioning?environment=production|development&amp;uuid=...,
		/// answered by {"host": "name[:port]"}. No session is needed.
		/// </summary>
		public void GetProvisioning(string uuid, FAS.ProvisioningEnvironment environment, Action<string, Error> callback)
		{
			var headers = new Dictionary<string, string>();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add(FAS.HeaderApplicationId, uuid);
			headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

			var request = new WWWRequest(
				FAS.ProvisioningEndPoint + "provisioning?environment=" + environment.ToString().ToLowerInvariant() + "&uuid=" + Uri.EscapeDataString(uuid),
				headers,
				Method.GET
			);
			FAS.Instance.WWWRunner.DoRequest(request, (response) =>
			{
				if (response.Status != 200) {
					callback(null, new Error(response.Status, response.Text));
					return;
				}

				string host = null;
				try {
					host = (string)((IDictionary)Json.Deserialize(response.Text))["host"];
				} catch (Exception e) {
					callback(null, new Error(Error.ErrorCode.InvalidJson, e));
					return;
				}

				// An answer without a host gives the application no backend.
				if (string.IsNullOrEmpty(host)) {
					callback(null, new Error(Error.ErrorCode.ProvisioningSettingIsInvalid));
					return;
				}
				callback(host, null);
			});
		}

		/// <summary>
		/// GET /deleted_resources with resource_type (as given, escaped), deleted_at (offsetDate in
		/// round-trip form, escaped; DateTime.MinValue leaves it out) and page (left out for page
		/// 1). As with the other services, an expired token triggers ReLogIn and a single retry.
		/// </summary>
		public void GetDeletedResources(uint page, string resourceType, DateTime offsetDate, Action<IList<DeletedResource>, ListMeta, Error> callback)
		{
			if (!client.AccessToken.IsValid()) {
				client.UserServece.ReLogIn((loginError) => {
					if (loginError == null) {
						this.GetDeletedResources(page, resourceType, offsetDate, callback);
					} else {
						callback(new List<DeletedResource>(), null, new Error(Error.ErrorCode.NotLogIn));
					}
				});
				return;
			}

			var headers = new Dictionary<string, string>();
			headers.Add(FAS.ReqestHeaderFieldAccept, FAS.HeaderAcceptMediaType);
			headers.Add(FAS.HeaderSessionToken, client.AccessToken.Token);
			headers.Add(FAS.HeaderApplicationId, FAS.Instance.Uuid);
			headers.Add(FAS.HeaderSDKVersion, FAS.PlatformAndroid + "/" + FAS.Version);

			var parameters = new List<string>();
			if (!string.IsNullOrEmpty(resourceType)) {
				parameters.Add("resource_type=" + Uri.EscapeDataString(resourceType));
			}
			if (offsetDate.CompareTo(DateTime.MinValue) != 0) {
				parameters.Add("deleted_at=" + Uri.EscapeDataString(offsetDate.ToString("O")));
			}
			if (page != FAS.DefaultPageNumber) {
				parameters.Add("page=" + page);
			}

			var request = new WWWRequest(
				FAS.SchemeHttps + "://" + FAS.Host + "/deleted_resources" + (parameters.Count > 0 ? "?" + string.Join("&", parameters.ToArray()) : string.Empty),
				headers,
				Method.GET
			);
			FAS.Instance.WWWRunner.DoRequest(request, (response) =>
			{
				if (response.Status != 200) {
					callback(new List<DeletedResource>(), null, new Error(response.Status, response.Text));
					return;
				}

				IList<DeletedResource> deletedResources;
				ListMeta meta;
				Error error;
				DeletedResource.ParseJsonDeletedResourceList(response.Text, out deletedResources, out meta, out error);
				callback(deletedResources, meta, error);
			});
		}
	}
}
