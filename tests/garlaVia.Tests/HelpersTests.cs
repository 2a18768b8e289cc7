/*
 * Checks the app's string, enum and reflection helpers by direct calls, and that an embedded image
 * resource loads as a stream; neither test starts the app or the server.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xunit;

namespace garlaVia.Tests
{
    public class HelpersTests
    {
        /// <summary>
        /// Vermelho carries a DefaultValue and a Description and Azul carries neither, so each
        /// helper is seen with and without attributes.
        /// </summary>
        enum Cor
        {
            [DefaultValue("vm"), Description("Vermelho")] Vermelho,
            Azul
        }

        [Fact]
        public void RegrasDeStringToolsEUtil()
        {
            Assert.Equal("12345678909", "123.456.789-09".SomenteDigitos());
            Assert.Equal("Sao Paulo", " São Paulo! ".RemoverAcentos());
            Assert.Equal("b-2", StringTools.ConditionalFormat(false, "a-{0}", "b-{0}", 2));
            Assert.Null(" ".EmptyOrWhiteSpaceToNull());
            Assert.Equal("ccc", "abc".MultiplesReplace(new[] { "a", "b" }, "c"));
            // With "ab" listed before "b", the expected "x" means the whole "ab" is replaced
            // before "b" gets a turn.
            Assert.Equal("x", "ab".MultiplesReplace(new[] { "ab", "b" }, "x"));
            Assert.True("<b>oi</b>".IsHtml());
            Assert.Matches("^[0-9]{6}$", StringTools.RandomNumSequence(6));

            Assert.Equal(Cor.Vermelho, Util.GetEnumValue<Cor>("vm"));
            Assert.Equal(Cor.Azul, Util.GetEnumValue<Cor>("Azul"));
            // Lookup is case-sensitive: "azul" matches no name or DefaultValue, and the result is
            // the enum's default, Vermelho, not an exception.
            Assert.Equal(default(Cor), Util.GetEnumValue<Cor>("azul"));
            Assert.Equal(("Vermelho", ""), (Cor.Vermelho.GetDescription(), Cor.Azul.GetDescription()));
            Assert.Equal(Cor.Azul, "Azul".GetEnum<Cor>());
            // Unlike GetEnumValue, GetEnum is expected to throw for an unknown name.
            Assert.Throws<ArgumentException>(() => "Verde".GetEnum<Cor>());
            Assert.True(Cor.Azul.In(Cor.Vermelho, Cor.Azul));
            Assert.False("a".In("b", "c"));
            Assert.Equal((0, null), (typeof(int).GetDefault(), typeof(string).GetDefault()));
            Assert.Equal("ção", "ção".GetBytes().GetString());
        }

        [Fact]
        public void ImagemDoRecursoEmbutido()
        {
            var imagem = (StreamImageSource)new ImageResourceExtension { Source = "garlaVia.Images.no_wifi.png" }.ProvideValue(null);
            using (var stream = imagem.Stream(default).Result)
                Assert.NotNull(stream);
        }
    }
}
