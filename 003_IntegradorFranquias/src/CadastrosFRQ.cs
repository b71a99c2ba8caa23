/*
 * Dispatches catalogue integration requests to one helper class per table. Each public method
 * builds a new helper and calls its insert method when tipoIntegracao is "cad" or its update
 * method when it is "alt". bd passes through unchanged as the source database name. The helpers
 * keep no state, so the methods can be called in any combination, but the filters make some orders
 * matter: product nutrition and price items only take products already present in CE_PRODUTOS.
 */
using System;
using CAD_MSSQL;
using Integrador_Franquias.Cadastros;

namespace Integrador_Franquias
{
    /// <summary>
    /// Holds no fields. IDisposable only lets callers wrap it in a using statement.
    /// </summary>
    public class CadastrosFRQ : IDisposable
    {
        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "CAD", "Alt" or the default empty
        /// string match neither branch and the method returns without touching the database.
        /// </summary>
        public void IntegraClasse(string tipoIntegracao = "", string bd = "")
        {
            // IntegracaoClasse is declared in the Integrador_Franquias namespace rather than in
            // Cadastros, which is why it resolves here without the extra using.
            IntegracaoClasse classe = new IntegracaoClasse();
            if (tipoIntegracao == "cad")
            {
                classe.CadastraClasse(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                classe.AtualizaClasse(bd);
            }
        }

        /// <summary>
        /// IntegracaoClasseSIF reuses the method names CadastraClasse and AtualizaClasse, but works
        /// on CE_CLASSE_SIF instead of CE_CLASSES.
        /// </summary>
        public void IntegraClasseSIF(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoClasseSIF classe = new IntegracaoClasseSIF();
            if (tipoIntegracao == "cad")
            {
                classe.CadastraClasse(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                classe.AtualizaClasse(bd);
            }
        }

        public void IntegraEmbalagem(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoEmbalagem embalagem = new IntegracaoEmbalagem();
            if (tipoIntegracao == "cad")
            {
                embalagem.CadastraEmbalagem(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                embalagem.AtualizaEmbalagem(bd);
            }
        }

        public void IntegraFiscal(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoFiscal fiscal = new IntegracaoFiscal();
            if (tipoIntegracao == "cad")
            {
                fiscal.CadastraFiscal(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                fiscal.AtualizaFiscal(bd);
            }
        }

        public void IntegraGrupo(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoGrupo grupo = new IntegracaoGrupo();
            if (tipoIntegracao == "cad")
            {
                grupo.CadastraGrupo(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                grupo.AtualizaGrupo(bd);
            }
        }

        public void IntegraLocal(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoLocal local = new IntegracaoLocal();
            if (tipoIntegracao == "cad")
            {
                local.CadastraLocal(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                local.AtualizaLocal(bd);
            }
        }

        public void IntegraMarca(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoMarca marca = new IntegracaoMarca();
            if (tipoIntegracao == "cad")
            {
                marca.CadastraMarca(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                marca.AtualizaMarca(bd);
            }
        }

        public void IntegraSetorEstoque(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoSetorEstoque setEstoque = new IntegracaoSetorEstoque();
            if (tipoIntegracao == "cad")
            {
                setEstoque.CadastraSetorEstoque(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                setEstoque.AtualizaSetorEstoque(bd);
            }
        }

        public void IntegraTipo(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoTipo tipo = new IntegracaoTipo();
            if (tipoIntegracao == "cad")
            {
                tipo.CadastraTipo(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                tipo.AtualizaTipo(bd);
            }
        }

        public void IntegraUnidade(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoUnidade unid = new IntegracaoUnidade();
            if (tipoIntegracao == "cad")
            {
                unid.CadastraUnidade(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                unid.AtualizaUnidade(bd);
            }
        }

        /// <summary>
        /// On "cad" this does more than the other dispatchers: the product insert is followed by
        /// the stock and taxation procedures inside IntegracaoProduto.
        /// </summary>
        public void IntegraProduto(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoProduto prod = new IntegracaoProduto();
            if (tipoIntegracao == "cad")
            {
                prod.CadastraProduto(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                prod.AtualizaProduto(bd);
            }
        }

        /// <summary>
        /// Nutrition rows are filtered on the product existing in CE_PRODUTOS, so calling
        /// IntegraProduto with "cad" first lets more rows through.
        /// </summary>
        public void IntegraInfoNutri(string tipoIntegracao = "", string bd = "")
        {
            IntegracaoInfoNutri info = new IntegracaoInfoNutri();
            if (tipoIntegracao == "cad")
            {
                info.CadastraInfoNutri(bd);
            }
            else if (tipoIntegracao == "alt")
            {
                info.AtualizaInfoNutri(bd);
            }
        }

        #region Métodos do IDisposable

        /// <summary>
        /// Nothing is released here; the only call is GC.SuppressFinalize on this instance.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
