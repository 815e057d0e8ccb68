using Android.Content;

namespace LanveBex.Library.Droid.Security
{
    /// <summary>
    /// Keeps tokens by key in the app's private store named after the key chain service id.
    /// </summary>
    public class KeyStoreHelper
    {
        private readonly ISharedPreferences _store;

        public KeyStoreHelper(Context context)
        {
            _store = context.GetSharedPreferences(LanveBex.Library.Program.KeyChainServiceId, FileCreationMode.Private);
        }

        public void Save(string value, string key)
        {
            _store.Edit().PutString(key, value).Commit();
        }

        public string GetToken(string key)
        {
            return _store.GetString(key, null);
        }

        public void Delete(string key)
        {
            _store.Edit().Remove(key).Commit();
        }
    }
}
