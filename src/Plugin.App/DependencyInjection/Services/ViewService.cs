/*
 * Opens the Dejavoo configurator dialog for the view manager that ConfigButtonHandler passes in.
 * The admin check runs first, and only an administrator gets the dialog; anyone else gets a
 * notification.
 */
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;

using Resto.Front.Api.UI;

using Autofac;

namespace Plugin.App.Services;

public class ViewService : IViewService
{
    private readonly IDialogService _dialogService;

    public ViewService(IDialogService dialogService)
    {
        _dialogService = dialogService;
    }

    public void ShowDejavooConfiguration(IViewManager viewManager)
    {
        // The check runs before any dialog is built. A non-admin gets an error notification saying
        // an administrator PIN is required, with a back button, and nothing opens.
        if (viewManager.CheckAdminPermission())
        {
            // Autofac matches a NamedParameter by name, so the string "viewManager" must equal the
            // view model's constructor parameter name. Renaming either side makes the view model
            // fail to resolve.
            _dialogService.ShowDialog<DejavooConfiguratorViewModel>(
                ProcessAttachingType.HideMainWindow,
                ScreenHelper.GetPrimaryScreen(),
                new NamedParameter("viewManager", viewManager));
        }
        else
        {
            _dialogService.ShowNotification("Ошибка",
                "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.",
                "Назад");
        }
    }
}
