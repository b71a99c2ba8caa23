/*
 * Adds one image to the PrestaShop entity wrapper for products, categories and manufacturers.
 * Image calls go through a separate ImageFactory built from the same URL and token. GetImage
 * downloads the image lazily the first time it is asked for and keeps that copy as the original,
 * while LoadImageFromFile and LimparImagem replace only the in-memory image. Write saves the
 * entity through the base class first, then uses the returned id to possibly clear the remote
 * images and upload the current one. The entity kind is picked at run time by comparing T with
 * product, category and manufacturer; other types make no image calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Bukimedia.PrestaSharp.Factories;
using Bukimedia.PrestaSharp.Entities;
using Bukimedia.PrestaSharp.Entities.FilterEntities;
using System.IO;


namespace UpApiPrestashop
{
    public abstract class UpEntidadeImg<T> : UpEntidade<T> where T : PrestaShopEntity, IPrestaShopFactoryEntity, new()
    {
        /// <summary>
        /// Built in the constructor with the same URL and token as the entity factory, and used for
        /// every image read, delete and upload.
        /// </summary>
        protected ImageFactory _Images = null;


        private Bitmap _ImagemPadrao = null;
        private  Bitmap _ImagemOriginal = null;
        protected Bitmap _Imagem = null;
        protected Boolean _UseDefaultImage = false;


        public UpEntidadeImg(String ApiUrl, String ApiToken, GenericFactory<T> Api = null,Boolean UseDefaultImage = false) : base(ApiUrl, ApiToken, Api)
        {
            _Images = new ImageFactory(ApiUrl, ApiToken, "");
            _UseDefaultImage = false;
            _ImagemPadrao = null;

            if (_UseDefaultImage)
            {
                _ImagemPadrao = new Bitmap(10, 10);
            }


            // All three fields start on the same reference, so GetImage treats the image as not
            // yet fetched.
            _Imagem = _ImagemPadrao;
            _ImagemOriginal = _ImagemPadrao;
        }

        private void ClearAllImages()
        {
            if (typeof(T) == typeof(product))
            {
                try
                {
                    // Deletes each remote image of the product one by one; a failure stops the
                    // loop, and the exception is swallowed.
                    List<declination> p = _Images.GetProductImages(this.Id);
                    foreach (declination d in p)
                    {
                        _Images.DeleteProductImage(this.Id, d.id);
                    }
                }
                catch
                {

                }
            }

            if (typeof(T) == typeof(category))
            {
                try
                {
                    _Images.DeleteCategoryImage(this.Id);
                }
                catch
                {

                }
            }

            if (typeof(T) == typeof(manufacturer))
            {
                // Unlike the other two branches, this call has no try, so a failure reaches the
                // caller, which is Write's catch when called from there.
                _Images.DeleteManufacturerImage(this.Id);
            }
        }

        protected Bitmap GetImage()
        {
            // This is a reference comparison: the server is queried only while _Imagem still holds
            // the default reference, and after that the cached bitmap is returned.
            if (_Imagem == _ImagemPadrao)
            {
                if (typeof(T) == typeof(product))
                {
                    try
                    {
                        List<declination> p = _Images.GetProductImages(this.Id);

                        // -1 marks "no image"; the loop takes only the first image id the list
                        // returns and then breaks.
                        long IdImg = -1;
                        foreach (declination d in p)
                        {
                            IdImg = d.id;
                            break;
                        }

                        if (IdImg > -1)
                        {
                            _Imagem = UpApiHelpers.ByteToImage(_Images.GetProductImage(this.Id, IdImg));
                        }

                    }
                    catch
                    {
                        _Imagem = _ImagemPadrao;
                    }
                }

                if (typeof(T) == typeof(category))
                {
                    try
                    {
                        _Imagem = UpApiHelpers.ByteToImage(_Images.GetCategoryImage(this.Id, "category_default"));
                    }
                    catch
                    {
                        _Imagem = _ImagemPadrao;
                    }
                }

                if (typeof(T) == typeof(manufacturer))
                {
                    _Imagem = UpApiHelpers.ByteToImage(_Images.GetManufacturerImage(this.Id, 0));
                }

                // Recorded so Write can compare the current image with what was last downloaded.
                _ImagemOriginal = _Imagem;

            }

            return _Imagem;
        }
        public byte[] GetImageAsByte()
        {
            byte[] bRet = null;
            Bitmap imagem = GetImage();
            if (imagem != null) bRet = UpApiHelpers.ImageToByte(imagem);

            return bRet;
        }

        public bool LoadImageFromFile(String ArquivoImagem)
        {

            Boolean exists = File.Exists(ArquivoImagem);
            if (exists)
            {
                // The bitmap is only replaced when the file exists; otherwise the current image is
                // kept and false is returned.
                _Imagem = new Bitmap(ArquivoImagem);
            }

            return exists;
        }

        public void LimparImagem()
        {
            // Putting the default reference back makes the next GetImage query the server again.
            _Imagem = _ImagemPadrao;
        }

        /// <summary>
        /// Declared with new, not override, so a call through an UpEntidade&lt;T&gt; reference runs
        /// the base Write and skips the image upload.
        /// </summary>
        public new long Write()
        {
            long Ret = base.Write();

            try
            {
                if (Ret > 0 && _Imagem != null) //Só teenta escrever imagem se id retonou ao escrever produdo, e se imagem não é nula
                {
                    Boolean IsDefaultImage = UpApiHelpers.CompareImages(_Imagem, this._ImagemPadrao);
                    Boolean IsToWrite = UpApiHelpers.CompareImages(_Imagem, this._ImagemOriginal);

                    // The image is uploaded when CompareImages reports it matches the default, or
                    // reports it does not match the original.
                    if (IsDefaultImage || ! IsToWrite)
                    {
                        WriteImage(_Imagem);
                    }

                }
            }
            catch
            {

            }

            return Ret;
        }

        /// <summary>
        /// By default the remote images are cleared first, so the uploaded bitmap ends up as the
        /// entity's only image.
        /// </summary>
        private void WriteImage(Bitmap Imagem, Boolean LimparImagensProduto = true)
        {
            byte[] EncodedImg = UpApiHelpers.ImageToByte(Imagem);
            if (EncodedImg != null)
            {
                if (LimparImagensProduto)
                {
                    ClearAllImages();

                }
                if (typeof(T) == typeof(product))
                {
                    long IdNewImage = _Images.AddProductImage(_Id, EncodedImg);
                }
                // Products, categories and manufacturers are uploaded here.
                if (typeof(T) == typeof(category))
                {
                    _Images.AddCategoryImage(_Id, EncodedImg);
                }
                if (typeof(T) == typeof(manufacturer))
                {
                    _Images.AddManufacturerImage(_Id, EncodedImg);
                }
            }
        }

    }

}
