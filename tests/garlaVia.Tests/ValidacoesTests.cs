/*
 * Checks the standalone rules for CPF, phone and e-mail, then the order in which both registration
 * view models report the first bad field through ValidationException.
 */
using garlaVia.Uteis;
using garlaVia.ViewModel;
using garlaVia.Servicos.AccessApi;
using System;
using Xunit;

namespace garlaVia.Tests
{
    public class ValidacoesTests
    {
        [Fact]
        public void RegrasDeCpfTelefoneEmail()
        {
            Assert.True(Validacoes.Cpf("123.456.789-09"));
            Assert.True(Validacoes.Cpf("12345678909"));
            Assert.False(Validacoes.Cpf("123.456.789-08"));
            // A CPF made of one repeated digit is refused.
            Assert.False(Validacoes.Cpf("111.111.111-11"));
            Assert.False(Validacoes.Cpf("1234567890"));
            Assert.Equal("123.456.789-09", Mascaras.FormataCPF("12345678909"));

            Assert.True(Validacoes.Telefone("(11)98765-4321"));
            Assert.True(Validacoes.Telefone("(11)3333-4444"));
            // The phone shape must be exact: a three-digit or six-digit prefix fails.
            Assert.False(Validacoes.Telefone("(11)333-4444"));
            Assert.False(Validacoes.Telefone("(11)987654-43210"));

            Assert.True(Validacoes.Email("ana@loja.com.br"));
            Assert.False(Validacoes.Email("ana@loja"));
            Assert.False(Validacoes.Email("ana loja@x.com"));
        }

        [Fact]
        public void RegistrarExternoValidaNaOrdemEReescreveCpf()
        {
            var vm = new RegistrarExtrernoViewModel("p1", TipoOrigem.google);
            // Each call runs Validar and returns the message of the first rule that fails, so each
            // assignment below moves the failure on to the next field.
            string Mensagem() => Assert.Throws<ValidationException>(vm.Validar).Message;

            Assert.Equal("preencha o nome!", Mensagem());
            vm.Nome = "Ana";
            vm.Cpf = "123.456.789-08";
            Assert.Equal("preencha o cpf com um número válido!", Mensagem());
            vm.Cpf = "12345678909";
            Assert.Equal("preencha o telefone!", Mensagem());
            // A valid CPF typed as bare digits is rewritten to its masked form during Validar.
            Assert.Equal("123.456.789-09", vm.Cpf);
            vm.Telefone = "(11)9876";
            Assert.Equal("preencha um telefone válido!", Mensagem());
            vm.Telefone = "(11)98765-4321";
            Assert.Equal("preencha o e-mail!", Mensagem());
            vm.Email = "ana@";
            Assert.Equal("preencha um e-mail válido!", Mensagem());
            vm.Email = "ana@loja.com";
            // A null CPF passes, so the CPF is checked only when filled.
            vm.Cpf = null;
            vm.Validar();
        }

        [Fact]
        public void RegistrarValidaOsValoresDasMascaras()
        {
            var vm = new RegistrarViewModel();
            // Returns the failing field rather than the message, so these checks rest on the field
            // type set in the exception.
            ValidationExceptionFieldType? Campo() => Assert.Throws<ValidationException>(vm.Validar).Campo;

            // A digit in the name, a letter in the phone or CPF, and a % in the password each fail
            // their own field.
            vm.Nome = "Ana 2";
            Assert.Equal(ValidationExceptionFieldType.Nome, Campo());
            vm.Nome = "Ana";
            vm.Telefone = "(11)98765-43a1";
            Assert.Equal(ValidationExceptionFieldType.Telefone, Campo());
            vm.Telefone = "(11)98765-4321";
            vm.Email = "ana@loja";
            Assert.Equal(ValidationExceptionFieldType.Email, Campo());
            vm.Email = "ana@loja.com";
            vm.Cpf = "123.456.789-0x";
            Assert.Equal(ValidationExceptionFieldType.CpfCnpj, Campo());
            vm.Cpf = "123.456.789-09";
            vm.Senha = "se%nha";
            Assert.Equal(ValidationExceptionFieldType.Senha, Campo());
            vm.Senha = "senha1";
            // With every other field valid, the missing birth date is the last failure, reported
            // by message until DataNasc is set.
            Assert.Equal("Por favor informe uma data de nascimento válida (dd/mm/aaaa)", Assert.Throws<ValidationException>(vm.Validar).Message);
            vm.DataNasc = new DateTime(2000, 2, 1);
            vm.Validar();
        }
    }
}
