/*
 * Exposes one account's worker form to the host: the constructor builds both forms, and Stop,
 * ResetCount and Start pass straight to the worker form.
 */
using System.Threading.Tasks;
namespace Obsalin
{
public class AppPlugin: IPlugin2
{
public readonly Account Account;
public readonly FrmSkelbimaiLt FrmPlugin;
public readonly FrmTemplate FrmTemplate;
public AppPlugin(Account account, dynamic frmMenu)
{
Account = account;
FrmPlugin = new FrmSkelbimaiLt(account, frmMenu);
// Built after FrmPlugin because it receives that form.
FrmTemplate = new FrmTemplate(account, frmMenu, FrmPlugin);
}
public string Name()
{
// The separator between code and id is decoded at run time.
return Account.Code + Module1.DecodeString("ꃁ", 1185915116) + Account.Id;
}
public FrmTemplate PluginForm()
{
return FrmTemplate;
}
public void Stop()
{
FrmPlugin.Close();
}
public void ResetCount()
{
FrmPlugin.ResetCount();
}

        public async Task Start()
        {
            FrmPlugin.Start();
        }
}
}
