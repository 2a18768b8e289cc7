/*
 * Page whose reload button pops the topmost modal page from the navigation stack; the pop is
 * started but not awaited.
 */
using garlaVia.PagesHelper;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garlaVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SemConexao : ContentPage
    {
        public SemConexao()
        {
            InitializeComponent();
        }

        private void btnRecarregar_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }
    }
}
