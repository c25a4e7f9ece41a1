/*
 * Holds the app's user-facing Russian text as static members so that pages share one wording. Most
 * members are read-only properties returning a literal. A few are compile-time constants, and one
 * is a writable field. No state is kept apart from that field, so members can be read in any
 * order.
 */
namespace Letai.Helpers
{
	public class Messages
	{
		/// <summary>
		/// As a const, this text is copied into each caller at compile time and can be used where a
		/// constant expression is required, such as a switch case label. Changing it needs the
		/// callers recompiled.
		/// </summary>
		public const string TelevisionType = "Кабельное телевидение";

		public static string AppName {get{return "Мобисеть";}}
		public static string Authorization {get{return "Вход в личный кабинет";}}
		public static string Loading {get{return "Пожалуйста, подождите...";}}
		public static string Home {get{return "Главная";}}
		public static string Account {get{return "Лицевой счет";}}
		public static string Accounts {get{return "Лицевые счета";}}
		public static string Balance {get{return "Ваш баланс на";}}
		public static string BalanceValute {get{return "руб.";}}
		public static string Pay {get{return "Оплатить";}}
		public static string News { get { return "Уведомления"; } }
		/// <summary>
		/// Composed from Pay on each read: Pay's text, a space and the word for "now", giving
		/// "Оплатить сейчас". Editing Pay also changes this label.
		/// </summary>
		public static string PayNow {get{return Messages.Pay + " сейчас";}}
		public static string AutoPay {get{return "Подключите услугу автоплатеж и всегда оставайтесь на связи";}}
		public static string ConnectService {get{return "Подключить услугу";}}
		public static string Mobile {get{return "Мобильная телефония";}}
		/// <summary>
		/// Same text as LoyalityNames.Phone; InternetType below likewise matches
		/// LoyalityNames.Internet.
		/// </summary>
		public static string PhoneType {get{return "Телефония";}}
		public static string InternetType {get{return "Интернет";}}
		public static string Login {get{return "Логин";}}
		public static string Password {get{return "Пароль";}}
		public static string SignIn {get{return "Войти";}}
		public static string ForgottonPassword {get{return "Получить пароль";}}
		public static string Number {get{return "Номер:";}}
		public static string Tariff {get{return "Тариф"; }}
		public static string CameraRecorders {get{return "Безопасный двор";}}
		public static string LoyalityProgram {get{ return "Бонусная программа"; }}
		public static string TariffInfo {get{return "Информация о тарифе";}}
		public static string ChangeTariff {get{return "Сменить тарифный план";}}
		public static string ServicesControl {get{return "Управление услугами";}}
		public static string SendSms {get{return "Отправить смс";}}
		public static string SmsInfo {get{return "Вы можете бесплатно отправить смс любому абоненту Мобисеть";}}
		public static string MobileInthernet {get{return "Мобильный интернет"; }}
		/// <summary>
		/// Despite the name, this returns the mobile-communication label, the same text as
		/// LoyalityNames.Mobile, and not a word for minutes.
		/// </summary>
		public static string Minutes {get{return "Мобильная связь";}}
		public static string CityPhone {get{return "Городской телефон";}}
		public static string Sms {get{return "Смс";}}
		public static string Mms {get{return "Ммс";}}
		public static string Mb {get{return "Мб";}}
		public static string Id {get{return "ID:";}}
		public static string AddService {get{return "Вы хотите подключить услугу?";}}
		public static string CloseService {get{return "Вы хотите отключить услугу?";}}
		public static string Yes {get{return "Да"; }}
		public static string Cancel {get{return "Отмена";}}
		public static string Help {get{return "Помощь";}}
		public static string Price {get{return "Цена:";}}
		public static string TariffPlans {get{return "Тарифные планы";}}
		public static string AboutTheApp {get{return "О приложении";}}
		/// <summary>
		/// The displayed version is a fixed literal here, not read from the app package, so
		/// changing what users see means editing this string.
		/// </summary>
		public static string Version {get{return "2.0.22";}}
		public static string Settings {get{ return "Настройки"; }}
		/// <summary>
		/// The backslash-escaped quotes put literal double quotes around the service name in the
		/// displayed sentence, as in the next message.
		/// </summary>
		public static string TogetherAccountInfo{get{return "У Вас подключена услуга \"Вместе выгодно\"";}}
		public static string ExtraPhoneNotificationInfo {get{return "У Вас подключена услуга \"Номер для оповещений\"";}}
		public static string Offices {get{ return "Офисы продаж"; }}
		public static string Ussd {get{ return "USSD-команды"; }}
		public static string NonAthorize {get{ return "Вы не авторизованы, для получения большей информации пожалуйста авторизуйтесь"; }}
		public static string Menu {get{ return "Меню"; }}
		public static string Refresh
		{ 
			get
			{ 
				return "Обновить"; 
			} 
		}
		public static string Exit {get {return "Выход";}}
		public static string Ok {get{ return "Хорошо"; }}

		/// <summary>
		/// Tells the user to enter a login and password, or to turn on 4G internet for automatic
		/// sign-in.
		/// </summary>
		public static string ChooseAuth { get { return "Для входа введите логин и пароль или включите 4G интернет для автоматического входа"; } }

		public static string EmailIn { get{return "Введите Ваш e-mail";} }
		public static string LoyalPhoneIn { get { return "Ваш мобильный номер";} }
		public static string PasswordIn {get{return "Введите Ваш пароль";}}
		public static string AccountNumIn {get{return "Введите номер лицевого счета";}}
		public static string AccountCodeIn {get{return "Введите кодовую фразу"; }}
		public static string RepeatPasswordIn {get{return "Повторите пароль";}}
		public static string CardLoginIn { get { return "Логин с карты проводных услуг";} }
		public static string CardPasswordIn {get{return "Пароль с карты проводных услуг";}}

		/// <summary>
		/// Registration notice asking for a real e-mail, which must be confirmed through the
		/// emailed link within 24 hours of registering.
		/// </summary>
		public static string NotificationOnRegister {get{ return "Пожалуйста, указывайте настоящий E-mail. Для подтверждения электронной почты Вам необходимо пройти по указанной в письме ссылке в течении 24 часов с момента регистрации."; }}
		public static string AccountRegisterInMessage  {get{ return "Вам необходимо единожды прикрепить Ваш лицевой счет к личному кабинету, чтобы получить доступ к управлению услугами онлайн"; }}
		public static string AccountPasswordInMessage  {get{ return "Чтобы назначить код регистрации, необходимо обратиться в офис продаж и обслуживания Примерсвязь (нажмите, чтобы посмотреть)";}}
		public static string MobileRegisterMessage  {get{ return "Необходимо ввести мобильный номер Мобисеть, на данный номер будет отправлен код подтверждения";}}
		public static string CardLoginMessage  {get{ return "Если Вы являетесь абонентом проводных услуг Интернет, вы можете ввести логин и пароль с карты Мобисеть для доступа к управлению услугами онлайн"; }}
		/// <summary>
		/// Only the message lives here. The minimum of eight characters it states is not checked
		/// anywhere in this class.
		/// </summary>
		public static string PasswordLength {get{return "Длина пароля должна быть не менее 8 символов";}}
		/// <summary>
		/// Unlike the other members, this is a writable static field, not a property or const, so
		/// any code can reassign it for the whole app.
		/// </summary>
		public static string BlockStatus = "Заблокирован";
		public static string AbonementStatusStopped {get{return "Приостановлен";}}
		public static string BlockSim {get{return "Блокировать";}}
		public static string UnblockSim {get{return "Разблокировать"; }}
		public static string OrderForBlockSim {get{return "Заявка на блокировку сим-карты принята и находится в обработке";}
		}
		public static string OrderForUnblockSim {get{return "Заявка на разблокировку сим-карты принята и находится в обработке";}}
		public static string AutoPayment {get{return "Автоплатежи";}}

		/// <summary>
		/// These three auto-payment type names are consts, so they can serve as case labels: on a
		/// schedule, by account balance, or by USSD request.
		/// </summary>
		public const string AutoPaymentAccountType = "По расписанию";
		public const string AutoPaymentBalanceType = "По балансу лицевого счета";
		public const string AutoPaymentUssdType = "По USSD-запросу";

		/// <summary>
		/// Shown when no cameras are found for the user's address.
		/// </summary>
		public static string CameraErrorStatus {get{ return "По вашему адресу не найдено ни одной камеры";}}
		public static string DebitorBlockStatus {get{return "Действие услуг блокировано";}}
		public static string SimIsBlocked 
		{
			get
			{
				return "Действие сим-карты приостановлено";
			}
		}

		public const string Services = "Услуги и опции";

		/// <summary>
		/// All three headings are labelled step 3. Each names a different kind of data to enter:
		/// card data, account data, or confirmation of the mobile number.
		/// </summary>
		public const string StepCard = "Шаг 3. Данные карты Мобисеть";
		public const string StepAccount = "Шаг 3. Данные лицевого счета";
		public const string StepMobile = "Шаг 3. Подтвердить номер Мобисеть";
	}
}
