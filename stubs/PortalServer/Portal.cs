// Stand-in for the operator's portal (its sign-in and billing service), not the portal itself. It answers
// on 127.0.0.1 every path ApiClient calls (under /portal/mobile, "//" read as "/"), the payment gateway page
// (/payment/call_script_mobile) and the autopayment confirmation page (/portal/mobile/createAutopayment),
// which echo what they were given, the speed test's result post (/mobileApi/addNetworkSpeedInfoLk, kept
// and listed) and test file (/1MB.zip), and an FTP stand-in (Ftp.cs) on a second loopback port.
// Its state is the data file (portal-data.json) read into memory, changed by the calls, never saved.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PortalServer
{
	public static class Portal
	{
		/// <summary>Starts the portal on http://127.0.0.1:port and the FTP stand-in on 127.0.0.1:ftpPort
		/// (0 picks a free port; PortalHost tells which). dataFile defaults to portal-data.json beside the assembly.</summary>
		public static PortalHost Start(int port, int ftpPort, string dataFile = null)
		{
			var text = File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "portal-data.json"));
			var state = JsonNode.Parse(text, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
			var host = new PortalHost { State = state, App = builder.Build() };
			host.App.Run(host.Handle);
			host.App.Start();
			host.Port = new Uri(host.App.Urls.First()).Port;
			host.Ftp = new Ftp(host, ftpPort);
			return host;
		}
	}

	public sealed class PortalHost : IDisposable
	{
		public int Port { get; internal set; }
		public int FtpPort => Ftp.Port;
		/// <summary>The live state: the data file as a System.Text.Json JsonObject, changed in place by the calls
		/// (runtime parts: tokens, sentCodes, sms, mail, pushTokens, speedResults, ftpUploads). Requests hold
		/// lock (State) while they touch it.</summary>
		public JsonObject State { get; internal set; }
		internal WebApplication App;
		internal Ftp Ftp;
		internal static readonly byte[] OneMb = new byte[1 << 20];
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
		static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public void Stop()
		{
			Ftp?.Stop();
			App.StopAsync().GetAwaiter().GetResult();
		}

		public void Dispose() => Stop();

		internal async Task Handle(HttpContext c)
		{
			var path = Regex.Replace(c.Request.Path.Value ?? "", "/{2,}", "/");
			var query = c.Request.Query;
			string Q(string k) => query.TryGetValue(k, out var v) ? v.ToString() : null;
			if (path == "/1MB.zip")
			{
				c.Response.ContentType = "application/zip";
				await c.Response.Body.WriteAsync(OneMb);
				return;
			}
			if (path.StartsWith("/portal/mobile/img/"))
			{
				c.Response.ContentType = "image/png";
				// Every name under img gets these same bytes, whatever picture the path asks for,
				// where the portal returns the image that the path names.
				await c.Response.Body.WriteAsync(Png);
				return;
			}
			if (path == "/payment/call_script_mobile" || path == "/portal/mobile/createAutopayment")
			{
				var title = path == "/payment/call_script_mobile" ? "Оплата" : "Подтверждение автоплатежа";
				var html = new StringBuilder($"<html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>");
				foreach (var p in query)
					html.Append($"<p>{WebUtility.HtmlEncode(p.Key)}: {WebUtility.HtmlEncode(p.Value.ToString())}</p>");
				c.Response.ContentType = "text/html; charset=utf-8";
				await c.Response.WriteAsync(html.Append("</body></html>").ToString());
				return;
			}
			string json = null;
			if (path == "/mobileApi/addNetworkSpeedInfoLk")
			{
				var body = await new StreamReader(c.Request.Body).ReadToEndAsync();
				lock (State)
				{
					if (body.Length > 0)
						foreach (var n in JsonNode.Parse(body).AsArray())
							State["speedResults"].AsArray().Add(n?.DeepClone());
					json = State["speedResults"].ToJsonString(Opts);
				}
			}
			else if (path.StartsWith("/portal/mobile/"))
			{
				lock (State)
					json = Out(new Api(State, Q).Call(path.Substring(15))).ToJsonString(Opts);
			}
			if (json == null)
			{
				c.Response.StatusCode = 404;
				return;
			}
			c.Response.ContentType = "application/json; charset=utf-8";
			await c.Response.WriteAsync(json);
		}

		// What goes out: a copy without the stand-in's own "_" keys, "{base}" made this portal's address.
		JsonNode Out(JsonNode n) => n switch
		{
			JsonObject o => new JsonObject(o.Where(p => !p.Key.StartsWith('_')).Select(p => KeyValuePair.Create(p.Key, Out(p.Value)))),
			JsonArray a => new JsonArray(a.Select(Out).ToArray()),
			JsonValue v when v.GetValueKind() == JsonValueKind.String => JsonValue.Create(v.GetValue<string>().Replace("{base}", $"http://127.0.0.1:{Port}/portal/mobile")),
			_ => n?.DeepClone()
		};
	}

	/// <summary>One call of ApiClient: the path after /portal/mobile/ and its query, answered from the state.</summary>
	sealed class Api
	{
		const string Mobile = "Мобильная телефония";
		const string NoContract = "Договор не найден";
		readonly JsonObject S;
		readonly Func<string, string> Q;
		JsonObject sub;

		public Api(JsonObject state, Func<string, string> query)
		{
			S = state;
			Q = query;
		}

		static string Str(JsonNode n) => n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
		static IEnumerable<JsonObject> Objs(JsonNode a) => a?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>();
		static JsonNode C(JsonNode n) => n?.DeepClone();
		static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.Select(C).ToArray());
		static JsonObject Ok() => new JsonObject { ["status"] = true };
		static JsonObject Err(string text) => new JsonObject { ["status"] = false, ["error"] = text };
		static JsonObject With(JsonNode n, string key, JsonNode value) { var o = (JsonObject)C(n) ?? new JsonObject(); o[key] = value; return o; }
		static string Today => DateTime.Today.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
		static IEnumerable<JsonObject> Contracts(JsonObject acc) => Objs(acc["abonements"]).SelectMany(t => Objs(t["items"]));
		static bool InBundle(JsonObject a, JsonObject c) => a["complexTp"]?["monotarifIds"] is JsonArray ids && ids.Any(i => Str(i) == Str(c["guid"]));

		IEnumerable<JsonObject> Subs => Objs(S["subscribers"]);
		JsonObject Acc(string id) => Objs(S["accounts"]).FirstOrDefault(a => Str(a["accountId"]) == id);
		IEnumerable<JsonObject> Accs => sub["accounts"].AsArray().Select(id => Acc(Str(id))).Where(a => a != null);
		JsonObject AccOf(string id) => Accs.FirstOrDefault(a => Str(a["accountId"]) == id);
		JsonObject Con(string id) => Accs.SelectMany(Contracts).FirstOrDefault(c => Str(c["abonementNumber"]) == id);
		JsonObject Owner(JsonObject c) => Objs(S["accounts"]).First(a => Contracts(a).Contains(c));
		JsonObject Tpl(string id) => Objs(S["autopayments"]).FirstOrDefault(t => Str(t["templateId"]) == id && AccOf(Str(t["_sender"])) != null);
		JsonObject News(string id) => Objs(sub["news"]).FirstOrDefault(n => Str(n["message_id"]) == id);

		string NewId()
		{
			var n = (int)S["nextId"] + 1;
			S["nextId"] = n;
			return n.ToString();
		}

		string Token(JsonObject s)
		{
			var t = Guid.NewGuid().ToString("N");
			S["tokens"][t] = Str(s["login"]);
			return t;
		}

		void Note(string list, string to, string text) => S[list].AsArray().Add(new JsonObject { ["to"] = to, ["text"] = text });

		JsonObject SendCode(string phone)
		{
			if (string.IsNullOrEmpty(phone))
				return Err("Не указан номер телефона");
			// Every phone gets the one smsCode from the data file, the same on each send, where
			// the portal makes a confirmation code for that send.
			S["sentCodes"][phone] = Str(S["smsCode"]);
			// The message only goes into the state's sms list and no phone receives it, unlike the
			// portal, which texts the code.
			Note("sms", phone, "Код подтверждения: " + Str(S["smsCode"]));
			return Ok();
		}

		bool CodeOk(string phone, string code) => phone != null && code != null && Str(S["sentCodes"][phone]) == code;

		static decimal Money(JsonNode n) => decimal.Parse(Str(n).Replace(',', '.'), CultureInfo.InvariantCulture);

		static void AddBalance(JsonObject acc, decimal sum) =>
			acc["balance"] = (Money(acc["balance"]) + sum).ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');

		static void Close(JsonObject service)
		{
			foreach (var k in new[] { "orderId", "startDate", "activationCode" })
				service.Remove(k);
			service["endDate"] = null;
		}

		JsonNode Tariff(string id) => S["tariffs"][id] == null ? null : With(S["tariffs"][id], "tariffId", id);

		JsonObject TariffList(JsonObject owner, string current, JsonObject info) => new JsonObject
		{
			["status"] = true,
			["currentTariff"] = Tariff(current),
			["availableTariffs"] = new JsonArray(Objs0(owner["_tariffs"]).Select(t => Tariff(Str(t))).ToArray()),
			["request"] = C(owner["_request"]),
			["newchangetariffsinfo"] = info
		};

		static IEnumerable<JsonNode> Objs0(JsonNode a) => a?.AsArray() ?? Enumerable.Empty<JsonNode>();

		public JsonNode Call(string name)
		{
			switch (name)
			{
				case "auth":
				{
					var s = Subs.FirstOrDefault(x => Str(x["login"]) == Q("login") && Str(x["password"]) == Q("password"));
					return s == null ? Err("Неверный логин или пароль") : new JsonObject { ["status"] = true, ["token"] = Token(s) };
				}
				case "auth_imsi":
				{
					var phone = Str(S["simPhone"]);
					var s = phone == null ? null : Subs.FirstOrDefault(x => Str(x["phone"]) == phone);
					return s == null ? Err("Номер телефона не определён в сети") : new JsonObject { ["status"] = true, ["token"] = Token(s), ["phone"] = phone };
				}
				case "generateCode":
					return SendCode(Q("phonemob"));
				case "register":
					return Register();
				case "v3/forgot":
				{
					if (!Subs.Any(x => Str(x["login"]) == Q("login")))
						return new JsonObject { ["isSuccessful"] = false, ["error"] = "Пользователь с таким e-mail не найден" };
					// No mail is sent: the note in the state's mail list is all that happens,
					// while the portal mails the reset instructions to that address.
					Note("mail", Q("login"), "Восстановление пароля от личного кабинета");
					return new JsonObject { ["isSuccessful"] = true, ["data"] = "Инструкция по восстановлению пароля отправлена на " + Q("login") };
				}
				case "salesPoints":
					return With(S["offices"], "status", true);
				case "offers":
					return new JsonObject { ["status"] = true, ["offers"] = C(S["offers"]) };
			}
			var login = Str(S["tokens"][Q("token") ?? ""]);
			sub = Subs.FirstOrDefault(x => Str(x["login"]) == login);
			if (login == null || sub == null)
				return Err("Сессия истекла, пожалуйста, авторизуйтесь заново");
			var c = Con(Q("abonId"));
			var l = sub["loyalty"];
			switch (name)
			{
				case "newclientinfo":
				case "vidgetInfo":
					return new JsonObject { ["status"] = true, ["fio"] = Str(sub["fio"]), ["accounts"] = Arr(Accs) };
				case "balance":
					return new JsonObject { ["status"] = true, ["accounts"] = Arr(Accs.Select(a => new JsonObject { ["accountId"] = C(a["accountId"]), ["balance"] = C(a["balance"]) })) };
				case "balanceInfo":
				{
					var p = Accs.SelectMany(Contracts).FirstOrDefault(x => Str(x["phoneNumber"]) == Q("phone"));
					return p == null ? Err("Номер не найден") : With(p["_balance"], "status", true);
				}
				case "promo":
				{
					var p = AccOf(Q("accountid"))?["promo"];
					return p?["serviceId"] == null ? Err("Акций нет") : With(p, "status", true);
				}
				case "getPelvitixPhone":
					return new JsonObject { ["PelvitixPhone"] = Str(sub["contactPhone"]) };
				case "MobileTokenController":
					S["pushTokens"].AsArray().Add(new JsonObject { ["login"] = login, ["token"] = Q("tokendevice"), ["typedevice"] = Q("typedevice"), ["switch"] = Q("switch") });
					return Ok();
				case "code":
					return SendCode(Q("phone"));
				case "claimedPayment":
					return Claimed();
				case "remittance":
					return c == null ? Err(NoContract) : Remittance(c);
				case "togetherAccount":
				{
					if (c == null)
						return Err(NoContract);
					if (Q("switch") == "off")
						c["togetherAccount"] = "";
					else if (Acc(Q("accountId")) == null || Q("accountId") == Str(c["accountId"]))
						return Err("Лицевой счет " + Q("accountId") + " не найден или совпадает с вашим");
					else
						c["togetherAccount"] = Q("accountId");
					return Ok();
				}
				case "newServices2":
				case "serviceReccom":
				case "getServiceAbon":
				{
					if (c == null)
						return Err(NoContract);
					var list = Objs(c["_services"]).Where(x => name == "newServices2" || (x["orderId"] != null) == (name == "getServiceAbon"));
					return new JsonObject { ["status"] = true, [name == "getServiceAbon" ? "order" : "services"] = Arr(list) };
				}
				case "newAddService":
					return c == null ? Err(NoContract) : AddService(c);
				case "newtariffsForChange":
				{
					if (Q("abonId") == null)
					{
						var a = AccOf(Q("accountid"));
						if (a?["complexTp"]?["Id"] == null)
							return Err("Комплексный тариф не найден");
						var cs = Contracts(a).Where(x => InBundle(a, x)).ToList();
						return TariffList(a, Str(a["complexTp"]["Id"]), new JsonObject
						{
							["abonidstr"] = string.Join(";", cs.Select(x => Str(x["abonementNumber"]))),
							["types"] = string.Join(";", cs.Select(x => Str(x["abonementTypeName"])))
						});
					}
					return c == null ? Err(NoContract) : TariffList(c, Str(c["tariffPlanId"]), null);
				}
				case "newchangeTariff":
					return ChangeTariff(Con(Q("abonId")?.Split(';')[0]));
				case "SimCardActionController":
				{
					if (c == null || Str(c["abonementTypeName"]) != Mobile)
						return Err("Блокировка доступна только для мобильных номеров");
					if (Q("switch") == "on")
					{
						if (c["_simOrder"] != null)
							return Err("Заявка на блокировку уже создана");
						// Blocking only sets this contract's status and request id in memory and
						// leaves the SIM card itself untouched, unlike the portal, where the
						// request blocks the SIM.
						c["_simOrder"] = NewId();
						c["status"] = "Приостановлен";
						return new JsonObject { ["status"] = true, ["reqId"] = C(c["_simOrder"]) };
					}
					if (c["_simOrder"] == null || Str(c["_simOrder"]) != Q("reqId"))
						return Err("Заявка на блокировку не найдена");
					c.Remove("_simOrder");
					c["status"] = "Активен";
					return Ok();
				}
				case "GetSimCardBlockController":
					return c == null ? Err(NoContract) : new JsonObject { ["status"] = true, ["reqId"] = C(c["_simOrder"]), ["unlock"] = c["_simOrder"] != null };
				case "getCode":
				{
					if (c == null)
						return Err(NoContract);
					if (Q("code") == null)
						return SendCode(Q("phone"));
					if (!CodeOk(Q("phone"), Q("code")))
						return Err("Неверный код подтверждения");
					Note("sms", Q("phone"), $"Логин: i{Q("abonId")}, пароль: {NewId()}");
					return Ok();
				}
				case "createNotification":
				case "closeNotification":
				{
					if (c == null)
						return Err(NoContract);
					if (name == "createNotification" && !CodeOk(Q("phone"), Q("code")))
						return Err("Неверный код подтверждения");
					c["phoneNotification"] = name == "closeNotification" ? "" : Q("phone").Length == 10 ? "7" + Q("phone") : Q("phone");
					return Ok();
				}
				case "AdvertisingMessageController":
					if (c == null)
						return Err(NoContract);
					c["advertising"] = Q("switch") == "on" ? 1 : 0;
					return Ok();
				case "getDetail":
				{
					if (c == null)
						return Err(NoContract);
					if (Q("email")?.Contains('@') != true)
						return Err("Некорректный e-mail");
					if (Q("isMobile") == "true" && !CodeOk(Q("phone"), Q("code")))
						return Err("Неверный код из СМС");
					c["_detal"] ??= new JsonArray();
					// The request is only listed here and noted in the mail list, so no detail
					// file is built or mailed, which the portal does for the e-mail given.
					c["_detal"].AsArray().Add(new JsonObject { ["request_id"] = NewId(), ["date"] = Today, ["period"] = Q("period"), ["_email"] = Q("email"), ["_typefile"] = Q("typefile") });
					Note("mail", Q("email"), $"Детализация договора {Q("abonId")} за {Q("period")}");
					return Ok();
				}
				case "GetStatRequestController":
					return c == null ? Err(NoContract) : new JsonObject { ["status"] = true, ["request"] = C(c["_detal"]) ?? new JsonArray() };
				case "listAutopayment":
					if (AccOf(Q("accountId")) == null)
						return Err("Лицевой счет не найден");
					return new JsonObject { ["status"] = true, ["template"] = Arr(Objs(S["autopayments"]).Where(t => Str(t["_sender"]) == Q("accountId"))) };
				case "getAutopayment":
					return (JsonNode)C(Tpl(Q("tempid"))) ?? Err("Автоплатеж не найден");
				case "editAutopayment":
					return EditAutopayment(Tpl(Q("tempid")));
				case "createPayAutopayment":
				{
					var t = Tpl(Q("tempid"));
					if (t == null)
						return Err("Автоплатеж не найден");
					if (Str(t["status_template"]) != "1")
						return Err("Автоплатеж заблокирован: " + Str(t["comments"]));
					if (!int.TryParse(Q("summa"), out var sum) || sum <= 0)
						return Err("Некорректная сумма платежа");
					var a = Acc(Str(t["accountId"]));
					// The sum goes straight onto the account balance and no payment is taken from
					// any card or gateway, unlike a real autopayment.
					if (a != null)
						AddBalance(a, sum);
					return Ok();
				}
				case "GetVideosourceController":
					return !Objs(sub["cameras"]).Any() ? Err("По вашему адресу не найдено ни одной камеры") : new JsonObject { ["status"] = true, ["camera"] = Arr(Objs(sub["cameras"])) };
				case "VideosourceStreamController":
				{
					var cam = Objs(sub["cameras"]).FirstOrDefault(x => Str(x["videosource"]) == Q("camera") && Str(x["domen"]) == Q("domen"));
					return cam == null ? Err("Камера не найдена") : With(cam, "stream", C(cam["_stream"]));
				}
				case "LoyRegisterController":
					if ((int)l["loy_id"] != 0)
						return Err("Вы уже зарегистрированы в бонусной программе");
					if (Q("mobilephone")?.Length != 10 || Q("email")?.Contains('@') != true)
						return Err("Некорректный телефон или e-mail");
					l["loy_id"] = int.Parse(NewId());
					return Ok();
				case "GetLoyInfoClientController":
					return With(l, "status", true);
				case "GetLoyListOrderController":
					return new JsonObject { ["status"] = true, ["request"] = C(sub["loyOrders"]) };
				case "GetLoyPriceController":
					return new JsonObject { ["status"] = true, ["product"] = C(S["loyProducts"]) };
				case "GetLoyOfficeController":
					return new JsonObject { ["status"] = true, ["office"] = C(S["loyOffices"]) };
				case "LoyCreateOrderController":
					return LoyOrder(l);
				case "CertificateActivationController":
				{
					var certs = S["certificates"].AsObject();
					var n = Q("certificate_number") ?? "";
					if (Q("loy_id") != Str(l["loy_id"]) || (int)l["loy_id"] == 0)
						return Err("Участник бонусной программы не найден");
					if (!certs.ContainsKey(n))
						return Err("Сертификат не найден или уже активирован");
					l["points"] = (int)l["points"] + (int)certs[n];
					certs.Remove(n);
					return Ok();
				}
				case "GetMobileMessageController":
					return new JsonObject { ["status"] = true, ["message"] = Arr(Objs(sub["news"])) };
				case "MobileMessageUpdateController":
				{
					var n = News(Q("messageId"));
					if (n == null || !int.TryParse(Q("status"), out var st))
						return Err("Сообщение не найдено");
					n["status_message"] = st;
					return Ok();
				}
				case "GetMobileMessageIdController":
				{
					var pay = News(Q("messageId"))?["_pay"];
					return pay == null ? Err("Сообщение не содержит платежа") : With(pay, "status", true);
				}
				case "regMegogo":
				case "changePassMegogo":
					return Megogo(name, c);
			}
			return Err("Неизвестный запрос");
		}

		JsonNode Register()
		{
			string email = Q("email"), pass = Q("password1");
			if (email?.Contains('@') != true)
				return Err("Некорректный e-mail");
			if (Subs.Any(x => Str(x["login"]) == email))
				return Err("Пользователь с таким e-mail уже зарегистрирован");
			if (pass == null || pass.Length < 8)
				return Err("Длина пароля должна быть не менее 8 символов");
			JsonObject acc;
			if (Q("lcnumber") != null)
			{
				acc = Acc(Q("lcnumber"));
				if (acc?["_word"] == null || Str(acc["_word"]) != Q("word"))
					return Err("Неверный номер лицевого счета или кодовое слово");
			}
			else if (Q("loginspd") != null)
			{
				acc = Objs(S["accounts"]).FirstOrDefault(a => a["_card"] is JsonArray k && Str(k[0]) == Q("loginspd") && Str(k[1]) == Q("passspd"));
				if (acc == null)
					return Err("Неверный логин или пароль карты");
			}
			else
			{
				if (!CodeOk(Q("phonemob"), Q("codemobile")))
					return Err("Неверный код подтверждения");
				acc = Objs(S["accounts"]).FirstOrDefault(a => Contracts(a).Any(x => Str(x["phoneNumber"]) == Q("phonemob")));
				if (acc == null)
					return Err("Номер не обслуживается");
			}
			S["subscribers"].AsArray().Add(new JsonObject
			{
				["login"] = email, ["password"] = pass, ["phone"] = null, ["fio"] = "", ["contactPhone"] = "",
				["accounts"] = new JsonArray(C(acc["accountId"])),
				["loyalty"] = new JsonObject { ["loy_id"] = 0, ["points"] = 0, ["debitor"] = 0 },
				["loyOrders"] = new JsonArray(), ["news"] = new JsonArray(), ["cameras"] = new JsonArray()
			});
			Note("mail", email, "Регистрация в личном кабинете завершена");
			return Ok();
		}

		JsonNode Claimed()
		{
			var a = AccOf(Q("accountId"));
			if (a?["_claimed"] == null)
				return Err("Обещанный платеж недоступен для этого лицевого счета");
			int min = (int)a["_claimed"]["min"], max = (int)a["_claimed"]["max"];
			var taken = a["_claimedTaken"] != null;
			if (Q("summ") == null)
				return new JsonObject { ["status"] = true, ["procResult"] = taken ? 1 : 0, ["minPay"] = min, ["maxPay"] = max, ["message"] = taken ? "Обещанный платеж уже предоставлен" : "" };
			if (taken)
				return Err("Обещанный платеж уже предоставлен");
			if (!int.TryParse(Q("summ"), out var sum) || sum < min || sum > max)
				return Err($"Сумма обещанного платежа должна быть от {min} до {max} рублей");
			AddBalance(a, sum);
			a["_claimedTaken"] = sum;
			return new JsonObject { ["status"] = true, ["procResult"] = 0 };
		}

		JsonNode Remittance(JsonObject c)
		{
			if (Str(c["abonementTypeName"]) != Mobile)
				return Err("Перевод доступен только с мобильного номера");
			if (!int.TryParse(Q("summ"), out var sum) || sum < 10 || sum > 1000)
				return Err("Сумма перевода должна быть от 10 до 1000 рублей");
			var num = new string((Q("num") ?? "").Where(char.IsDigit).ToArray());
			if (num.Length == 11)
				num = num.Substring(1);
			if (num.Length != 10)
				return Err("Некорректный номер получателя");
			var from = Owner(c);
			if (Money(from["balance"]) < sum)
				return Err("Недостаточно средств на счете");
			AddBalance(from, -sum);
			var to = Objs(S["accounts"]).FirstOrDefault(a => Contracts(a).Any(x => Str(x["phoneNumber"]) == num));
			if (to != null)
				AddBalance(to, sum);
			Note("sms", num, $"Вам переведено {sum} руб. с номера {Str(c["phoneNumber"])}");
			return Ok();
		}

		JsonNode AddService(JsonObject c)
		{
			var all = Objs(c["_services"]).Where(x => Str(x["serviceId"]) == Q("serviceId")).ToList();
			if (Q("switch") == "off")
			{
				var s = all.FirstOrDefault(x => x["orderId"] != null && Str(x["orderId"]) == Q("orderId"));
				if (s == null)
					return Err("Подключенная услуга не найдена");
				if (s["_endOnClose"] == null)
				{
					Close(s);
					return Ok();
				}
				var end = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(1).AddDays(-1).ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
				s["endDate"] = end;
				return new JsonObject { ["status"] = true, ["date"] = end };
			}
			if (all.Count == 0)
				return Err("Услуга не найдена");
			if (Str(c["status"]) == "Блокирован")
				return Err("Действие услуг блокировано, пожалуйста, погасите задолженность");
			var free = all.FirstOrDefault(x => x["orderId"] == null);
			if (free == null && Str(all[0]["serviceType"]) != "2")
				return Err("Услуга уже подключена");
			if (free == null)
				c["_services"].AsArray().Add(free = (JsonObject)C(all[0]));
			free["orderId"] = NewId();
			free["startDate"] = Today;
			free["endDate"] = null;
			if (Str(free["serviceType"]) == "2")
				free["activationCode"] = "AV-" + Str(free["orderId"]);
			return new JsonObject { ["status"] = true, ["orderId"] = C(free["orderId"]), ["startDate"] = Today, ["activationCode"] = C(free["activationCode"]) };
		}

		JsonNode ChangeTariff(JsonObject c)
		{
			if (c == null)
				return Err(NoContract);
			var a = Owner(c);
			var owner = InBundle(a, c) ? a : c;
			var req = owner["_request"];
			if (Q("switch") == "off")
			{
				if (req == null || Str(req["id"]) != Q("orderId"))
					return Err("Заявка не найдена");
				owner.Remove("_request");
				return Ok();
			}
			if (!Objs0(owner["_tariffs"]).Any(t => Str(t) == Q("tariffId")))
				return Err("Переход на этот тариф недоступен");
			if (req != null)
				return Err("Заявка на смену тарифного плана уже создана");
			var ids = (Q("rejected") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries);
			var cs = owner == a ? Contracts(a).Where(x => InBundle(a, x)) : new[] { c };
			foreach (var s in cs.SelectMany(x => Objs(x["_services"])).Where(s => ids.Contains(Str(s["serviceId"]))).ToList())
				Close(s);
			var next = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(1);
			owner["_request"] = new JsonObject { ["id"] = NewId(), ["newTariffName"] = C(S["tariffs"][Q("tariffId")]?["title"]), ["date"] = next.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) };
			return Ok();
		}

		JsonNode EditAutopayment(JsonObject t)
		{
			if (t == null)
				return Err("Автоплатеж не найден");
			switch (Q("switch"))
			{
				case "close":
					S["autopayments"].AsArray().Remove(t);
					return Ok();
				case "unlock":
					if (Str(t["status_template"]) != "2")
						return Err("Автоплатеж не заблокирован");
					t["status_template"] = "1";
					t.Remove("comments");
					return C(t);
				case "edit":
					var types = new[] { "По расписанию", "По балансу лицевого счета", "По USSD-запросу" };
					if (!int.TryParse(Q("type_id"), out var type) || type < 1 || type > 3 || !int.TryParse(Q("summa"), out var sum) || sum < 0)
						return Err("Некорректные данные автоплатежа");
					t["name"] = Q("name");
					t["accountId"] = Q("accountId");
					t["prv"] = Q("prv");
					t["type_id"] = types[type - 1];
					t["email"] = Q("email");
					t["date_on"] = DateTime.TryParseExact(Q("date_on"), new[] { "dd/MM/yyyy", "dd.MM.yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
						? d.ToString("yyyy-MM-dd") : Q("date_on");
					t["day_pay"] = Q("day_pay");
					t["threshold"] = Q("porog");
					t["summa"] = sum;
					return C(t);
			}
			return Err("Неизвестное действие");
		}

		JsonNode LoyOrder(JsonNode l)
		{
			if (Q("loyid") != Str(l["loy_id"]) || (int)l["loy_id"] == 0)
				return Err("Участник бонусной программы не найден");
			if ((int)l["debitor"] != 0)
				return Err("Заказ недоступен при дебиторской задолженности");
			var p = Objs(S["loyProducts"]).FirstOrDefault(x => Str(x["product_id"]) == Q("product"));
			if (p == null)
				return Err("Товар не найден");
			if (Q("category") == "2" ? !Objs(S["loyOffices"]).Any(o => Str(o["office_id"]) == Q("office")) : Con(Q("abonId")) == null)
				return Err(Q("category") == "2" ? "Офис не найден" : NoContract);
			if ((int)l["points"] < (int)p["cost"])
				return Err("Недостаточно баллов");
			l["points"] = (int)l["points"] - (int)p["cost"];
			sub["loyOrders"].AsArray().Add(new JsonObject
			{
				["request_id"] = NewId(), ["product_name"] = C(p["title"]), ["quantity"] = "1", ["request_status"] = "Новая", ["date_start"] = DateTime.Today.ToString("yyyy-MM-dd"),
				["_abonId"] = Q("abonId"), ["_dt"] = Q("dt"), ["_office"] = Q("office")
			});
			return Ok();
		}

		JsonNode Megogo(string name, JsonObject c)
		{
			var m = c == null ? null : Objs(c["_services"]).FirstOrDefault(x => Str(x["serviceType"]) == "4");
			if (m == null)
				return Err("Услуга Megogo недоступна для этого договора");
			var active = !string.IsNullOrEmpty(Str(m["loginmeg"]));
			if (name == "changePassMegogo")
			{
				if (!active)
					return Err("Подписка Megogo не оформлена");
				if ((Q("password") ?? "").Length < 6 || Q("password") != Q("password2"))
					return Err("Пароль должен быть не короче 6 символов");
				m["_password"] = Q("password");
				return Ok();
			}
			if (Q("servicetype") == "regoff")
			{
				if (!active)
					return Err("Подписка Megogo не оформлена");
				m["loginmeg"] = null;
				Close(m);
				return Ok();
			}
			if (active)
				return Err("Подписка Megogo уже оформлена");
			if (Q("email")?.Contains('@') != true)
				return Err("Некорректный e-mail");
			// The subscription is only recorded on the service entry and in the mail list, so no
			// Megogo account is created, unlike the portal.
			m["loginmeg"] = Q("email");
			m["orderId"] = NewId();
			m["startDate"] = Today;
			m["_flag"] = Q("flag");
			Note("mail", Q("email"), "Регистрация в Megogo: логин " + Q("email"));
			return Ok();
		}
	}
}
